/*
 * One ad of an ad unit as the ad list reply gives it. The purchase method and resource type are
 * internal enums, so the reply's digits are read into public int properties and viewed through
 * them.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    public sealed partial class Advertisement
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public string Link { get; set; }
        public string Source { get; set; }
        public string AdvertResourceId { get; set; }
        public string MarketId { get; set; }
        public string MarketIdType { get; set; }
        public string MarketStoreUrl { get; set; }
        public string MarketWebUrl { get; set; }
        public string Pfn { get; set; }

        [XmlElement("Method")]
        public int MethodValue { get; set; }

        [XmlElement("ResourceType")]
        public int ResourceTypeValue { get; set; }

        internal PurchaseSource Method { get => (PurchaseSource)MethodValue; set => MethodValue = (int)value; }

        internal MediaType ResourceType { get => (MediaType)ResourceTypeValue; set => ResourceTypeValue = (int)value; }
    }
}
