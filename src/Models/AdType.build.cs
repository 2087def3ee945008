/*
 * Public ad kinds with the same names, values and XML digit mappings as AdSlotType, numbered one
 * to six.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    public enum AdType
    {
        /// <summary>
        /// Zero is not a member, so default(AdType) matches none of these kinds.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("1")]  Interstitial = 1,
        [System.Xml.Serialization.XmlEnum("2")]  Banner = 2,
        [System.Xml.Serialization.XmlEnum("3")]  Couplet = 3,
        [System.Xml.Serialization.XmlEnum("4")]  FullScreenInterstitial = 4,
        [System.Xml.Serialization.XmlEnum("5")]  FullScreen = 5,
        [System.Xml.Serialization.XmlEnum("6")]  ExistScreen = 6,
    }
}
