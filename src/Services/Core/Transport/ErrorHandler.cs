/*
 * Turns numeric error codes into ServiceResult objects with a readable message, using a
 * code-to-message table that the static constructor builds once. TryParseError checks whether a
 * response body is XML with an Error root element. If it is, the method deserializes it into
 * ErrorInfo and passes its numeric Code through MakeErrorResult. Transports use both methods to
 * classify a failed request or a reply before the service parses it.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace SeldaLor.Services.Core.Transport
{
    internal static class ErrorHandler
    {
        /// <summary>
        /// Keyed by error code; the static constructor fills it once and later code only reads from
        /// it.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<int, string> ErrorList;

        /// <summary>
        ///     Create error result from error code
        /// </summary>
        /// <param name="errorCode">error code.</param>
        /// <returns>ServiceResult object</returns>
        public static Common.ServiceResult MakeErrorResult(int errorCode)
        {
            string message = null;
            // TryGetValue leaves message null when the code is missing from the table.
            ErrorList.TryGetValue(errorCode, out message);
            var result = new Common.ServiceResult();
            // Any positive code is copied, so an unlisted code such as 5 still fails, with no
            // message; code 0 leaves the blank success result.
            if (errorCode > 0)
            {
                result.ErrorCode = errorCode;
                result.ErrorMessage = message;
            }
            return result;
        }

        /// <summary>
        /// Returns true and replaces result only when target is a non-empty string of XML whose
        /// root is Error and whose Code parses as an int. A different root, or a missing or
        /// non-numeric Code, returns false and leaves result untouched. Non-XML text makes LoadXml
        /// throw XmlException, which this method does not catch.
        /// </summary>
        public static bool TryParseError(ref Common.ServiceResult result, object target)
        {
            var str = target as string;
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            var xml = new System.Xml.XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the document
            // references.
            xml.XmlResolver = null;
            xml.LoadXml(str);
            // The document is loaded here only to check the root name; the serializer below reads
            // the same text again from its UTF-8 bytes.
            if (xml.DocumentElement.Name != "Error")
            {
                return false;
            }
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Models.ErrorInfo));
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                var errorInfo = serializer.Deserialize(ms) as Models.ErrorInfo;
                if (errorInfo != null && int.TryParse(errorInfo.Code, out int code))
                {
                    // A parsed code that is not in ErrorList still returns true, with that code and
                    // no message.
                    result = MakeErrorResult(code);
                    return true;
                }
            }
            return false;
        }

        static ErrorHandler()
        {
            // Keys mix hex and decimal literals: 0x00000263 is 611 and 0x0000029E is 670. Check
            // the numeric value before adding an entry, because a repeated key makes this
            // initializer throw, which fails every later use of ErrorHandler.
            ErrorList = new System.Collections.Generic.Dictionary<int, string>
            {
                { 0, "" },
                { 0x00FFFFFF, "Unknown Error Type" },
                { 0x00000001, "Http Request Error." },
                { 0x00000002, "Network Invalid." },
                { 0x00001008, "Exception Error." },
                { 0x00001009, "DNS or Response Parse Error." },
                { 0x0000100A, "Network Connection Failed or Incorrect Response Content Type." },
                { 0x00008000, "Tampered Data." },
                { 0x00008001, "Invalid Sign: Incorrect DateTime or Tampered Data." },
                { 0x000026FB, "[Anti-Addiction] cancel certification." },
                { 0x00002705, "[Sharing] cancel sharing." },
                { 0x0000270F, "[Payment] cancel payment." },
                { 0x00002000, "[GoogleAd] parameter error." },
                { 0x00002001, "[GoogleAd] ad not filled." },
                { 0x00002002, "[GoogleAd] url load failed." },
                { 100, "[Initialize] init error." },
                { 101, "[Initialize] parameter error." },
                { 120, "[Initialize] app key not found." },
                { 350, "[Payment] invalid store." },
                { 351, "[Payment] bad arguments for store." },
                { 352, "[Payment] store information not found." },
                { 354, "[Payment] payment service not active." },
                { 360, "[Payment] payment callback error." },
                { 361, "[Payment] invalid app." },
                { 362, "[Payment] invalid app public key." },
                { 363, "[Payment] invalid payment callback id." },
                { 370, "[Payment] create product failed." },
                { 371, "[Payment] product purchase error." },
                { 372, "[Payment] product information not found." },
                { 373, "[Payment] invalid session." },
                { 374, "[Payment] product information mismatch." },
                { 600, "[Login] log in error." },
                { 601, "[Login] register account format error." },
                { 602, "[Login] register password format error." },
                { 603, "[Login] register account existed." },
                { 604, "[Login] register too frequently." },
                { 0x00000263, "[Login] register account cannot be mobile phone format." },
                { 0x00000264, "[Login] register account reaches max limit on this device." },
                { 605, "[Login] validation code mobile phone format error." },
                { 606, "[Login] validation code too frequently." },
                { 607, "[Login] validation code not sent." },
                { 608, "[Login] validation code cannot expires." },
                { 609, "[Login] validation code error." },
                { 610, "[Login] invalid account or password." },
                { 0x0000029E, "[Login] mobile phone register format error." },
                { 620, "[Login] binding error." },
                { 0x0000026D, "[Login] binding mobile phone error." },
                { 0x0000026E, "[Login] mobile phone cannot be null." },
                { 0x0000026F, "[Login] mobile phone format error." },
                { 0x00000270, "[Login] validation code cannot be null." },
                { 0x00000271, "[Login] validation code error." },
                { 0x00000272, "[Login] validation code expires." },
                { 0x00000273, "[Login] get validation code first." },
                { 0x00000277, "[Login] binding email error." },
                { 0x00000278, "[Login] email cannot be null." },
                { 0x00000279, "[Login] email format error." },
                { 900, "[Sharing] disable sharing." },
                { 901, "[Sharing] sharing fail." },
                { 990, "[Anti-Addiction] disable anti-addiction detecting." },
                { 991, "[Anti-Addiction] not certificated." },
            };
        }
    }
}
