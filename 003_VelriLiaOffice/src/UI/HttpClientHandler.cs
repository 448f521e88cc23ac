using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace VelriLia.Office.UI
{
    /// <summary>
    /// Sends every request to the chat completions address under the configured endpoint, whatever
    /// URI the caller set.
    /// </summary>
    public class HttpClientHandler : System.Net.Http.HttpClientHandler
    {
        private string endPoint;

        public HttpClientHandler(string endPoint)
        {
            this.endPoint = endPoint;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!Uri.TryCreate(endPoint.TrimEnd('/') + "/", UriKind.Absolute, out var baseUri))
            {
                // A malformed or relative endpoint fails on each send, not in the constructor.
                throw new InvalidOperationException("无效的 EndPoint 基地址: " + endPoint);
            }
            request.RequestUri = new Uri(baseUri, "chat/completions");
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
