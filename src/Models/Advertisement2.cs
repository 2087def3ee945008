using System.Xml.Serialization;

namespace SeldaLor.Models
{
    [XmlRoot("Ad")]
    public sealed partial class Advertisement2
    {
    }
}
