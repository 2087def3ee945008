using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class PayChannel : SeldaLor.Models.IPayChannelClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(PayChannel))]
    [global::System.Runtime.InteropServices.Guid("96D8A534-10A4-4965-9C8F-09F865531E72")]
    interface IPayChannelClass
    {
    }
}
