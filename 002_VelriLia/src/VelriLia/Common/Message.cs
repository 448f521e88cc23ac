/*
 * One chat message in JSON form. A null role, content or reasoning is left out when serializing.
 */
using Newtonsoft.Json;

namespace VelriLia.Common
{
    public class Message
    {
        [JsonProperty("role", NullValueHandling = NullValueHandling.Ignore)]
        public string Role { get; set; }

        [JsonProperty("content", NullValueHandling = NullValueHandling.Ignore)]
        public string Content { get; set; }

        [JsonProperty("reasoning_content", NullValueHandling = NullValueHandling.Ignore)]
        public string ReasoningContent { get; set; }

        public override string ToString()
        {
            // For example, Role "user" and Content "hi" give "user: hi".
            return $"{Role}: {Content}";
        }
    }
}
