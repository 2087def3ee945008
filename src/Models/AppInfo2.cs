using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// Application information.
    /// </summary>
    [XmlRoot("Init")]
    public sealed class AppInfo2
    {
    }
}
