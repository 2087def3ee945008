/*
 * Sends each request through a wrapped HTTP filter up to three times and returns the first
 * response with a success status; after three non-success statuses the last response is returned.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Web.Http;
using Windows.Web.Http.Filters;

namespace SeldaLor.Services.Core.Transport
{
    class RetryFilter : IHttpFilter, IDisposable
    {
        private const int MaxRetries = 3;
        private readonly IHttpFilter _innerFilter;

        public RetryFilter(IHttpFilter filter)
        {
            _innerFilter = filter;
        }

        public void Dispose()
        {
            _innerFilter.Dispose();
            GC.SuppressFinalize(this);
        }

        public IAsyncOperationWithProgress<HttpResponseMessage, HttpProgress> SendRequestAsync(
            HttpRequestMessage request)
        {
            return AsyncInfo.Run<HttpResponseMessage, HttpProgress>(async (token, progress) =>
            {
                HttpResponseMessage response = null;
                for (int i = 0; i < MaxRetries; i++)
                {
                    // An exception from the inner filter leaves the loop at once, so only
                    // non-success statuses are retried; the token is also checked after each
                    // attempt.
                    response = await _innerFilter.SendRequestAsync(request).AsTask(token, progress);
                    token.ThrowIfCancellationRequested();
                    if (response.IsSuccessStatusCode)
                    {
                        return response;
                    }
                }
                return response;
            });
        }
    }
}
