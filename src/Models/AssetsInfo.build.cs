using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Runtime.Serialization.DataContract]
    public sealed partial class AssetsInfo : SeldaLor.Models.IAssetsInfoClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AssetsInfo))]
    [global::System.Runtime.InteropServices.Guid("53AFA174-6200-4678-B279-66CC011D7FA2")]
    interface IAssetsInfoClass
    {
    }
}
