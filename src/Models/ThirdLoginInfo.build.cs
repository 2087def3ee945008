using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class ThirdLoginInfo : SeldaLor.Models.IThirdLoginInfoClass
    {
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(ThirdLoginInfo))]
    [global::System.Runtime.InteropServices.Guid("935B3557-7F6F-43A0-8049-52A8B95C079B")]
    interface IThirdLoginInfoClass
    {
    }
}
