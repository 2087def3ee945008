/*
 * Performs one HTTP request for a service call: BuildUrl assembles the query URL, OnRequestAsync
 * sends it through a RetryFilter-wrapped client with form-encoded content and extra service
 * headers, and the outcome is handed to EndRequest. A non-OK status or a thrown exception becomes
 * an error ServiceResult, while an OK status passes the body text on instead.
 */
namespace SeldaLor.Services.Core.Transport
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Threading.Tasks;
    using Windows.Web.Http;
    using Windows.Web.Http.Filters;
    using Common;

    internal class NormalTransport : MTransport
    {
        public NormalTransport(MService service)
            : base(service)
        {
            // Defaults: GET, and https when BuildUrl composes the URL itself.
            Method = "GET";
            IsSecurityRequired = true;
        }

        protected override async Task<ServiceResult> OnRequestAsync()
        {
            var url = BuildUrl();
            ServiceResult result = null;
            string responseText = null;
            // The client and its filter chain are created per request and disposed when the using
            // block ends, after EndRequest has run.
            using (var httpClient = new HttpClient(new RetryFilter(new HttpBaseProtocolFilter())))
            {
                try
                {
                    var request = new HttpRequestMessage { RequestUri = new Uri(url), Method = GetHttpMethod(Method) };
                    request.Headers.Add("Cache-Control", "no-cache");
                    if (Service != null)
                    {
                        foreach (var pair in Service.AdditionalHeaders)
                        {
                            request.Headers.Add(pair.Key, pair.Value);
                        }
                    }
                    request.Content = new HttpFormUrlEncodedContent(ContentParameters);
                    using (var response = await httpClient.SendRequestAsync(request))
                    {
                        if (response != null)
                        {
                            if (response.StatusCode == HttpStatusCode.Ok)
                            {
                                responseText = await response.Content.ReadAsStringAsync();
                            }
                            else
                            {
                                // The HTTP status number becomes ErrorCode, so ReturnValue is
                                // false for it; for example a 404 gives ErrorCode 404 with the
                                // response body as the message.
                                result = new ServiceResult
                                    {
                                        ErrorCode = (int)response.StatusCode,
                                        ErrorMessage = await response.Content.ReadAsStringAsync()
                                    };
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    result = ErrorHandler.MakeErrorResult(4104);
                    result.ErrorMessage = e.Message;
                    result.InnerException = e;
                }

                // Runs on every path inside the client scope; on an OK response result is still
                // null and responseText holds the body.
                EndRequest(ref result, responseText);
            }
            return result;
        }

        private string BuildUrl()
        {
            var url = new StringBuilder();
            if (string.IsNullOrEmpty(Url))
            {
                url.Append(IsSecurityRequired ? "https://" : "http://");
                url.Append(DomainName);
                url.Append("/").Append(Path);
            }
            else
            {
                url.Append(Url);
            }

            // Each parameter is escaped and followed by '&', so with Parameters {q: "a b"} the
            // query becomes ?q=a%20b&_=<ticks>; null keys or values become empty.
            url.Append("?");
            if (Parameters.Count > 0)
            {
                foreach (var pair in Parameters)
                {
                    url.Append(Uri.EscapeDataString(pair.Key ?? string.Empty));
                    url.Append("=");
                    url.Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
                    url.Append("&");
                }
            }

            // The UTC tick count makes each built URL differ, alongside the no-cache header.
            url.Append("_=");
            var ticks = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
            url.Append(ticks);

            return url.ToString();
        }
    }
}
