/*
 * Defines the shared request pipeline for HTTP transports: callers fill the parameter collections
 * and properties, then RequestAsync records timing, marks the Sender as processing and awaits the
 * subclass's OnRequestAsync. A subclass sends the request and hands the raw response text to
 * EndRequest. EndRequest turns it into a ServiceResult through an empty-body check, XML error
 * parsing or the service's ProcessResult, then tags the result, logs it to DebugManager unless
 * EnableLog is off, and notifies the Sender. Sign
 * builds an HMAC-SHA1 signature over the sorted Parameters, keyed with the app key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.System.Profile;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.Core;
using System.Security.Cryptography;
using System.IO;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;
using Windows.Web.Http;
using Windows.Web.Http.Filters;

namespace SeldaLor.Services.Core.Transport
{
    internal abstract class MTransport
    {
        //basic
        #region basic field

        private AsyncObject _sender;

        #endregion

        #region basic property

        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> ContentParameters { get; } = new Dictionary<string, string>();
        public List<MultipartParameter> MultipartParameters { get; } = new List<MultipartParameter>();

        public bool EnableLog { get; set; } = true;
        #endregion

        protected MTransport(MService service)
        {
            Service = service;
        }

        //static
        public static MTransport Create(MService service, MTransportType type = MTransportType.Normal)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            switch (type)
            {
                case MTransportType.Normal:
                    return new NormalTransport(service);
                case MTransportType.Multipart:
                    return new MultipartTransport(service);
                default:
                    // Any other enum value yields null rather than an exception, so callers must
                    // check the returned transport.
                    return null;
            }
        }

        public virtual string Sign(string appKey)
        {
            // Sorting uses the lower-cased key, so the order ignores case while the original key
            // text is what gets signed.
            var parametersData =
                from pair in Parameters
                orderby pair.Key.ToLowerInvariant()
                select pair;
            // Joining KeyValuePair items uses their ToString form, so Parameters {b: "2", A: "1"}
            // become "[A, 1]&[b, 2]", and this exact text is the signed message.
            var pStr = string.Join("&", parametersData);
            string signStr;
            try
            {
                IBuffer buffMsg = CryptographicBuffer.ConvertStringToBinary(pStr, BinaryStringEncoding.Utf8);
                IBuffer buffAppKey = CryptographicBuffer.ConvertStringToBinary(appKey, BinaryStringEncoding.Utf8);
                MacAlgorithmProvider objMacProv = MacAlgorithmProvider.OpenAlgorithm(MacAlgorithmNames.HmacSha1);
                CryptographicKey appKeyHMAC = objMacProv.CreateKey(buffAppKey);
                IBuffer buffHMAC = CryptographicEngine.Sign(appKeyHMAC, buffMsg);
                signStr = CryptographicBuffer.EncodeToBase64String(buffHMAC);
            }
            catch
            {
                // Any exception while encoding or signing yields the placeholder "_" instead of
                // propagating.
                signStr = "_";
            }

            return signStr;
        }
        /// <summary>
        /// StartTime is set before the Sender is marked Processing, and EndTime is set only after
        /// the subclass request completes. Their difference therefore covers the whole send,
        /// including EndRequest.
        /// </summary>
        public async Task<Common.ServiceResult> RequestAsync()
        {
            StartTime = DateTime.Now;
            if (Sender != null)
            {
                Sender.ProcessState = AsyncProcessState.Processing;
            }
            var result = await OnRequestAsync().ConfigureAwait(false);
            EndTime = DateTime.Now;
            return result;
        }

        public async Task<Common.ServiceResult> RequestAsync(Dictionary<string, string> data)
        {
            StartTime = DateTime.Now;
            if (Sender != null)
            {
                Sender.ProcessState = AsyncProcessState.Processing;
            }
            var result = await OnRequestAsync(data).ConfigureAwait(false);
            EndTime = DateTime.Now;
            return result;
        }

        protected virtual Task<Common.ServiceResult> OnRequestAsync()
        {
            return null;
        }

        protected virtual Task<Common.ServiceResult> OnRequestAsync(Dictionary<string, string> data)
        {
            return null;
        }

        protected HttpMethod GetHttpMethod(string method)
        {
            // Matching ignores case, and any unrecognised method such as "PATCH" falls back to
            // GET; a null method throws here.
            switch (method.ToUpper())
            {
                case "GET":
                    return HttpMethod.Get;
                case "POST":
                    return HttpMethod.Post;
                case "PUT":
                    return HttpMethod.Put;
                case "DELETE":
                    return HttpMethod.Delete;
                default:
                    return HttpMethod.Get;
            }
        }

        /// <summary>
        /// Settles the final result in this order. An empty string body becomes the 4104 error
        /// (0x1008, "Exception Error."). A result the caller already set, for example from a failed
        /// status, is kept. Otherwise the body is tried as an XML Error reply and, failing that,
        /// passed to Service.ProcessResult.
        /// </summary>
        protected void EndRequest(ref Common.ServiceResult result, object target)
        {
            if (target is string str && String.IsNullOrEmpty(str))
            {
                result = ErrorHandler.MakeErrorResult(4104);
            }
            try
            {
                if (result == null && !ErrorHandler.TryParseError(ref result, target))
                {
                    Service.ProcessResult(this, ref result, target);
                }
            }
            catch (System.Xml.XmlException)
            {
                // Bodies that are not XML at all land here and are still handed to the service for
                // parsing.
                Service.ProcessResult(this, ref result, target);
            }
            catch (Exception e)
            {
                // Any other exception, including one from ProcessResult, becomes the 4105 error
                // (0x1009 in ErrorList), with the exception's own message and the exception
                // attached.
                result = ErrorHandler.MakeErrorResult(RequestErrorCode.ParseJsonError);
                result.ErrorMessage = e.Message;
                result.InnerException = e;
            }
            if (result == null)
            {
                // Reached only when ProcessResult leaves result null, since every other path
                // assigns one.
                throw new InvalidOperationException("Invalid result");
            }
            if (Tag != null)
            {
                result.Tag = Tag;
            }
            // Every request is logged unless the caller turned it off, as DebugService does for its own.
            if (EnableLog)
            {
                if (result.ReturnValue) DebugManager.LogInfo($"{ParseCommand} {Path}: ok");
                else DebugManager.LogError($"{ParseCommand} {Path}: {result.ErrorCode} {result.ErrorMessage}");
            }
            // The Sender, when present, is notified only after the result is final and tagged.
            Sender?.OnProcessCompleted(new AsyncEventArgs(result));
        }
        //properties
        #region properties

        public string DomainName { get; set; }

        public bool IsSecurityRequired { get; set; }

        public AsyncObject Sender
        {
            protected get
            {
                return _sender;
            }
            set
            {
                _sender = value;
                // A Sender with a non-empty Host overrides DomainName; a null or empty Host keeps
                // the existing DomainName.
                if (!String.IsNullOrEmpty(value?.Host))
                {
                    DomainName = value.Host;
                }
            }
        }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        public string Method { protected get; set; }

        public string Path { protected get; set; }

        public string Url { protected get; set; }

        public string ParseCommand { get; set; }

        public object Tag { get; set; }

        public MService Service { get; protected set; }

        public int ApiPort { get; set; }

        #endregion
    }
}
