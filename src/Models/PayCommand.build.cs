using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Runtime.Serialization.DataContract]
    public sealed partial class PayCommand : SeldaLor.Models.IPayCommandClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(PayCommand))]
    [global::System.Runtime.InteropServices.Guid("9D472398-CA17-4FAD-9456-8C06613E3889")]
    interface IPayCommandClass
    {
    }
}
