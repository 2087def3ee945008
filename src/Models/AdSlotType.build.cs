/*
 * Ad slot kinds numbered one to six, written to and read from XML as their digit strings through
 * XmlEnum.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    enum AdSlotType
    {
        /// <summary>
        /// No member has the value zero, so an unset field of this type holds 0, which names no
        /// slot.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("1")]  Interstitial = 1,
        [System.Xml.Serialization.XmlEnum("2")]  Banner = 2,
        [System.Xml.Serialization.XmlEnum("3")]  Couplet = 3,
        [System.Xml.Serialization.XmlEnum("4")]  FullScreenInterstitial = 4,
        [System.Xml.Serialization.XmlEnum("5")]  FullScreen = 5,
        [System.Xml.Serialization.XmlEnum("6")]  ExistScreen = 6,
    }
}
