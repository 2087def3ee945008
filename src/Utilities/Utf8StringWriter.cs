using System.IO;
using System.Text;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// Utf-8 字符串写入器
    /// </summary>
    internal class Utf8StringWriter : StringWriter
    {
        /// <summary>
        /// Encoding
        /// </summary>
        public override Encoding Encoding => Encoding.UTF8;
    }
}
