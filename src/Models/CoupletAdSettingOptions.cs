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
    }
}
