using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class GoodsInfo : SeldaLor.Models.IGoodsInfoClass
    {
        public string Price { get; set; }
    }

    [global::Windows.Foundation.Metadata.Version(16777216)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(GoodsInfo))]
    [global::System.Runtime.InteropServices.Guid("08A6E905-CD7A-4680-8BD1-8714B66BEE54")]
    interface IGoodsInfoClass
    {
    }
}
