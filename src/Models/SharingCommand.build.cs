using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Runtime.Serialization.DataContract]
    public sealed partial class SharingCommand : SeldaLor.Models.ISharingCommandClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(SharingCommand))]
    [global::System.Runtime.InteropServices.Guid("BA3BF465-C23F-4B71-A485-DFE5C69889A3")]
    interface ISharingCommandClass
    {
    }
}
