/*
 * Public identity document kinds that mirror IdDocumentType value for value, from one to five,
 * with no zero member and no XML mappings.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    public enum CertificationType
    {
        MainlandIdCard = 1,
        MainlandTravelPermit = 2,
        HkMacaoIdCard = 3,
        Passport = 4,
        MilitaryOfficer = 5,
    }
}
