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
    }
}
