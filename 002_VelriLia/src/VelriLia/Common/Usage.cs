/*
 * Holds token counts mapped to the JSON keys promptTokens, completionTokens and totalTokens.
 * TotalTokens is stored on its own and is not computed from the other two counts.
 */
using Newtonsoft.Json;
using VelriLia.Common;
namespace VelriLia.Common
{
    public class Usage
    {
        private long promptTokens;

        private long completionTokens;

        private long totalTokens;
        [JsonPropertyAttribute("promptTokens")]
        public long PromptTokens { get => promptTokens; set => promptTokens = value; }
        [JsonPropertyAttribute("completionTokens")]
        public long CompletionTokens { get => completionTokens; set => completionTokens = value; }
        [JsonPropertyAttribute("totalTokens")]
        public long TotalTokens { get => totalTokens; set => totalTokens = value; }
    }
}
