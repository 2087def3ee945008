using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// Application information.
    /// </summary>
    public sealed partial class AppInfo
    {
    }
}
