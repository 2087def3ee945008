using System.Linq;

namespace SeldaLor.Models
{
    /// <summary>
    /// 分享
    /// </summary>
    public sealed partial class ShareConfig
    {
        public bool Open { get; set; }
        public string Tags { get; set; }
        /// <summary>
        /// 支持的第三方客户端
        /// </summary>
        public string[] Providers => string.IsNullOrEmpty(Tags) ? null : Tags.Split(',').ToArray();
    }
}
