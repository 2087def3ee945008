using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [System.Xml.Serialization.XmlRoot("AdUnit")]
    public sealed partial class AdUnit : SeldaLor.Models.IAdUnitClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(AdUnit))]
    [global::System.Runtime.InteropServices.Guid("389CC708-17DB-4EFB-8A2A-DDAC01BF859F")]
    interface IAdUnitClass
    {
    }
}
