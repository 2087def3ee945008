/*
 * The asset list mapped to the XML root Assets, one Asset element for each asset.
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
