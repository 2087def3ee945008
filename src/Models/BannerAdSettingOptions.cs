using Windows.UI.Xaml;

namespace SeldaLor.Models
{
    /// <summary>
    /// Manual Initialization Options of A banner ad unit.
    /// </summary>
    public sealed class BannerAdSettingOptions : IAdSettingOptions
    {
        /// <summary>
        /// Get if display close button.
        /// <para>Default:false.</para>
        /// </summary>
        public bool DisplayCloseButton { get; set; }

        /// <summary>
        /// Where the banner sits across the window.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Where the banner sits down the window.
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; }
    }
}
