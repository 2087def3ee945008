using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Xml.Serialization.XmlRoot("Ad")]
    public sealed partial class Advertisement : SeldaLor.Models.IAdvertisementClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(Advertisement))]
    [global::System.Runtime.InteropServices.Guid("E1EFBF02-C7DA-4E5C-A5DA-332AB8AB7BCE")]
    interface IAdvertisementClass
    {
    }
}
