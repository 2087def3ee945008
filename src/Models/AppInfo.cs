/*
 * Maps the application information the platform sends to the game for XmlSerializer: token, user,
 * assets, feature switches, payment and privacy data.
 */
using System.Xml.Serialization;

namespace SeldaLor.Models
{
    /// <summary>
    /// Application information.
    /// </summary>
    public sealed partial class AppInfo
    {
        public Token Token { get; set; }
        public UserInfo UserInfo { get; set; }
        /// <summary>
        /// Each asset is read from an Asset element inside the Assets element.
        /// </summary>
        [XmlArrayItem("Asset")]
        public AssetsInfo[] Assets { get; set; }
        public ConfigInfo Config { get; set; }
        public Payment Payment { get; set; }
        public Privacy Privacy { get; set; }
        public int PlayerLevel { get; set; }
        public string Debug { get; set; }
        public bool DisplayCustomerCenter { get; set; }
        public string GoogleAdUri { get; set; }
        /// <summary>
        /// XmlIgnore leaves the third-party login list out of XML reading and writing.
        /// </summary>
        [XmlIgnore]
        public ThirdLoginInfo[] ThirdLoginList { get; set; }
    }

    /// <summary>
    /// The switches the platform sends for the app's optional features.
    /// </summary>
    public sealed class ConfigInfo
    {
        public ShareConfig Share { get; set; }
        public AntiAddictionConfig AntiAddiction { get; set; }
    }

    public sealed class AntiAddictionConfig
    {
        /// <summary>
        /// A missing Open element leaves the switch false.
        /// </summary>
        public bool Open { get; set; }
    }
}
