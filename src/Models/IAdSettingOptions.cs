using System.Runtime.CompilerServices;

namespace SeldaLor.Models
{
    /// <summary>
    /// Manual Initialization of advertisement.
    /// </summary>
    public sealed class AdSettingOptionsFirst : IAdSettingOptions
    {
        /// <summary>
        /// Get if display close button.
        /// <para>Default:false.</para>
        /// </summary>
        public bool DisplayCloseButton { get; set; }
    }

    /// <summary>
    /// Manual Initialization of advertisement.
    /// </summary>
    public sealed class AdSettingOptionsSecond : IAdSettingOptions
    {
        /// <summary>
        /// Get if display close button.
        /// <para>Default:false.</para>
        /// </summary>
        public bool DisplayCloseButton { get; set; }
    }

    /// <summary>
    /// Manual Initialization of advertisement.
    /// </summary>
    public sealed class AdSettingOptionsThird : IAdSettingOptions
    {
        /// <summary>
        /// Get if display close button.
        /// <para>Default:false.</para>
        /// </summary>
        public bool DisplayCloseButton { get; set; }
    }

    /// <summary>
    /// Options handed to ShowAd; each ad control reads whether to show its close button.
    /// </summary>
    public interface IAdSettingOptions
    {
        bool DisplayCloseButton { get; set; }
    }
}
