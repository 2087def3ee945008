using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class Token : SeldaLor.Models.ITokenClass
    {
    }
}
