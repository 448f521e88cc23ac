using OfficeAI.Chat;
using System;
using System.Net.Http;

namespace OfficeAI
{
    /// <summary>
    /// The client of an OpenAI-style chat service: ApiUrlFormat is the address the requests go to,
    /// and the key is sent as a bearer token.
    /// </summary>
    public class OfficeAIAPI
    {
        public OfficeAIAPI(string apiKeyOrToken)
        {
            ApiKey = apiKeyOrToken;
            Chat = new ChatEndpoint(this);
        }

        public string ApiKey { get; }

        public string ApiUrlFormat { get; set; }

        public ChatEndpoint Chat { get; }

        /// <summary>Makes the HttpClient of each request; without one, requests never time out.</summary>
        public MyHttpClientFactory HttpClientFactory { get; set; }
    }

    public class MyHttpClientFactory
    {
        private readonly TimeSpan timeout;

        public MyHttpClientFactory(TimeSpan timeout)
        {
            this.timeout = timeout;
        }

        public HttpClient CreateClient()
        {
            return new HttpClient { Timeout = timeout };
        }
    }
}
