/*
 * Kinds of media content, numbered from one, with no zero member. XmlEnum maps each to its digit
 * text, so XML serializes Image as "1" rather than as its name.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    enum MediaType
    {
        [System.Xml.Serialization.XmlEnum("1")]  Image = 1,
        [System.Xml.Serialization.XmlEnum("2")]  Web = 2,
        [System.Xml.Serialization.XmlEnum("3")]  Video = 3,
        [System.Xml.Serialization.XmlEnum("4")]  Link = 4,
    }
}
