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

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AppInfo))]
    [global::System.Runtime.InteropServices.Guid("6B09F50D-E7A6-4BE2-877B-5BA3181EAF36")]
    interface IAppInfoClass
    {
    }
}
