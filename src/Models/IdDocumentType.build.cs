/*
 * Identity document kinds numbered one to five. With no XmlEnum attributes, XML serialization
 * writes their names, not their numbers.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    enum IdDocumentType
    {
        MainlandIdCard = 1,
        MainlandTravelPermit = 2,
        HkMacaoIdCard = 3,
        Passport = 4,
        MilitaryOfficer = 5,
    }
}
