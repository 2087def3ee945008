using Windows.UI.Xaml;

namespace SeldaLor.Models
{
    /// <summary>
    /// Manual Option of Couplet Advertisement.
    /// </summary>
    public sealed class CoupletAdSettingOptions : IAdSettingOptions
    {
        /// <summary>
        /// Get if display close button.
        /// <para>Default:false.</para>
        /// </summary>
        public bool DisplayCloseButton { get; set; }

        /// <summary>
        /// Which sides of the couplet are shown.
        /// </summary>
        public CoupletDisplayMode CoupletDisplayMode { get; set; }

        /// <summary>
        /// Where both sides sit down the window.
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; }
    }
}
