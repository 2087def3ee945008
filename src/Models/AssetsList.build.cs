using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Xml.Serialization.XmlRoot("Assets")]
    public sealed partial class AssetsList : SeldaLor.Models.IAssetsListClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AssetsList))]
    [global::System.Runtime.InteropServices.Guid("3A40EF6D-0FA0-490F-8131-88D3E8D14238")]
    interface IAssetsListClass
    {
    }
}
