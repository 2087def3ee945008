using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    public sealed partial class GoogleGameAdSettingOptions : SeldaLor.Models.IGoogleAdSettingOptions
    {
        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;
    }

    /// <summary>
    /// Size of a Google ad; NaN leaves the size to the layout.
    /// </summary>
    public interface IGoogleAdSettingOptions
    {
        double Width { get; set; }
        double Height { get; set; }
    }
}
