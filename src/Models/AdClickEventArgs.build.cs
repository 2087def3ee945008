using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class AdClickEventArgs : SeldaLor.Models.IAdClickEventArgsClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AdClickEventArgs))]
    [global::System.Runtime.InteropServices.Guid("7CB1BC3C-3412-4E79-AB53-A5C53E4B3CBE")]
    interface IAdClickEventArgsClass
    {
    }
}
