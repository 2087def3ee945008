using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Xml.Serialization.XmlRoot("OAuth")]
    public sealed partial class CacheUserData : SeldaLor.Models.ICacheUserDataClass
    {
        public string User { get; set; }
        public UserHistoryItem[] ComboUsers { get; set; } = new UserHistoryItem[0];
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(CacheUserData))]
    [global::System.Runtime.InteropServices.Guid("D2AB22AA-C32F-43AB-A901-944C622AFB25")]
    interface ICacheUserDataClass
    {
    }
}
