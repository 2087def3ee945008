/*
 * Declares an empty asset list type mapped to the XML root Assets.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    public sealed partial class AssetsList
    {
        [XmlElement("Asset")]
        public AssetsInfo[] Assets { get; set; }
    }
}
