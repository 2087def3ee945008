using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Xml.Serialization.XmlRoot("Init")]
    public sealed partial class AppInfo : SeldaLor.Models.IAppInfoClass
    {
    }
}
