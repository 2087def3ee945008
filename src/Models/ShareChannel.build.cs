using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class ShareChannel : SeldaLor.Models.IShareChannelClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(ShareChannel))]
    [global::System.Runtime.InteropServices.Guid("92CA7B28-5D70-4553-A4C6-BC274EDC50E2")]
    interface IShareChannelClass
    {
    }
}
