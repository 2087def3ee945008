using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class Privacy : SeldaLor.Models.IPrivacyClass
    {
        public string UserUrl { get; set; }
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(Privacy))]
    [global::System.Runtime.InteropServices.Guid("F38DD723-DAA5-490D-96E5-25FDD1F954B3")]
    interface IPrivacyClass
    {
    }
}
