using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class Token : SeldaLor.Models.ITokenClass
    {
        public string Id { get; set; }
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(Token))]
    [global::System.Runtime.InteropServices.Guid("E8FBAA08-32F9-4F89-96F8-114F2E8E948F")]
    interface ITokenClass
    {
    }
}
