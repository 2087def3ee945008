using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class ComboUser : SeldaLor.Models.IComboUserClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(ComboUser))]
    [global::System.Runtime.InteropServices.Guid("A96B8ABE-FDBF-4D26-9C6E-EBB6BEFB17BE")]
    interface IComboUserClass
    {
    }
}
