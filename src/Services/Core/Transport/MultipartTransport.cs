/*
 * Sends a multipart form request. The URL is built from host, path, query parameters and a
 * tick-based suffix, the body from MultipartParameters, and extra headers come from the service.
 * An OK response body goes to EndRequest for classification. A non-OK status or a thrown exception
 * produces an error result that EndRequest keeps unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Windows.Web.Http;
using Windows.Web.Http.Filters;
using SeldaLor.Services.Core;
using SeldaLor.Services.Core.Common;
using System.Threading.Tasks;
using System.Text;

namespace SeldaLor.Services.Core.Transport
{
    internal class MultipartTransport : MTransport
    {
        //constructors
        #region constructors

        public MultipartTransport(MService service) : base(service)
        {
            // These are defaults; Method and IsSecurityRequired can still be changed through their
            // setters before the request.
            Method = "POST";
            IsSecurityRequired = true;
        }
        #endregion
        protected override async Task<Common.ServiceResult> OnRequestAsync()
        {
            var url = BuildUrl();
            Common.ServiceResult result = null;
            string responseData = null;
            using (var client = new HttpClient(new RetryFilter(new HttpBaseProtocolFilter())))
            {
                try
                {
                    var request = new HttpRequestMessage { RequestUri = new Uri(url), Method = GetHttpMethod(Method) };
                    request.Headers.Add("Cache-Control", "no-cache");
                    if (Service != null)
                    {
                        // Every service-wide header is added to each request after Cache-Control.
                        foreach (var pair in Service.AdditionalHeaders)
                        {
                            request.Headers.Add(pair.Key, pair.Value);
                        }
                    }
                    var multipartFormData = new HttpMultipartFormDataContent();
                    foreach (var parameter in MultipartParameters)
                    {
                        // Items of any other MultipartParameter type are skipped without error.
                        if (parameter is StringParameter)
                        {
                            var p = (StringParameter)parameter;
                            multipartFormData.Add(new HttpStringContent(p.Value), p.Key);
                        }
                        else if (parameter is StreamParameter)
                        {
                            var p = (StreamParameter)parameter;
                            // Stream parts are added with their FileName as the part's file name.
                            multipartFormData.Add(new HttpStreamContent(p.Value), p.Key, p.FileName);
                        }
                    }
                    request.Content = multipartFormData;
                    var response = await client.SendRequestAsync(request);
                    if (response != null)
                    {
                        if (response.StatusCode == HttpStatusCode.Ok)
                        {
                            responseData = await response.Content.ReadAsStringAsync();
                        }
                        else
                        {
                            // For a non-OK status the HTTP code itself becomes ErrorCode, so a 404
                            // gives ErrorCode 404 with the body as the message. responseData stays
                            // null, so EndRequest keeps this result.
                            result = new Common.ServiceResult {ErrorCode = (int)response.StatusCode};
                            result.ErrorMessage = await response.Content.ReadAsStringAsync();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception from building the URI, sending or reading becomes the 4104
                    // error, with the exception's message replacing the table text.
                    result = ErrorHandler.MakeErrorResult(4104);
                    result.ErrorMessage = e.Message;
                    result.InnerException = e;
                }
                // EndRequest runs while the client is still alive and may replace result through
                // the ref argument, so the value returned below is the one it settled on.
                EndRequest(ref result, responseData);
            }
            return result;
        }


        private string BuildUrl()
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(Url))
            {
                sb.Append(IsSecurityRequired ? "https://" : "http://");
                sb.Append(DomainName);
                sb.Append("/").Append(Path);
            }
            else
            {
                sb.Append(Url);
            }

            // The '?' is always added because the '_' parameter always follows. Each parameter is
            // escaped and ends with '&', so a pair a with value "x y" becomes "a=x%20y&".
            sb.Append("?");
            if (Parameters.Count > 0)
            {
                foreach (var p in Parameters)
                {
                    sb.Append(Uri.EscapeDataString(p.Key ?? string.Empty));
                    sb.Append("=");
                    sb.Append(Uri.EscapeDataString(p.Value ?? string.Empty));
                    sb.Append("&");
                }
            }
            sb.Append("_=");
            // Ticks of the current UTC time, formatted with the invariant culture, give each URL a
            // time-based value.
            var ticks = DateTime.UtcNow.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture);
            sb.Append(ticks);
            return sb.ToString();
        }
    }
}
