using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class CountryCode : SeldaLor.Models.ICountryCodeClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(CountryCode))]
    [global::System.Runtime.InteropServices.Guid("496A1CD6-3C71-44EA-A3A6-3A0A23AB333F")]
    interface ICountryCodeClass
    {
    }
}
