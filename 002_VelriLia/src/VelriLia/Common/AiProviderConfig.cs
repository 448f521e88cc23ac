/*
 * Holds one AI provider's key, endpoint and model names. Models is null unless it is assigned.
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class AiProviderConfig
    {
        public string ApiKey { get; set; }
        public string Endpoint { get; set; }
        public string DefaultModel { get; set; }
        public List<string> Models { get; set; }
    }
}
