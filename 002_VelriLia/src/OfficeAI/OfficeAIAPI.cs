using OfficeAI.Chat;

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
    }
}
