/*
 * Where a purchase is made, either the store or the web; XmlEnum makes XML serialization write and
 * read each value as its digit.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    enum PurchaseSource
    {
        [System.Xml.Serialization.XmlEnum("0")]  Store = 0,
        [System.Xml.Serialization.XmlEnum("1")]  Web = 1,
    }
}
