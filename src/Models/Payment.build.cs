using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class Payment : SeldaLor.Models.IPaymentClass
    {
        public string Url { get; set; }
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(Payment))]
    [global::System.Runtime.InteropServices.Guid("F3959619-09E7-4B85-80A5-CAC036A79366")]
    interface IPaymentClass
    {
    }
}
