/*
 * Describes an HTML conversion request, which FromString builds from JSON. Provider keeps "openai"
 * when the JSON omits it, because the initializer runs before deserialization fills the
 * properties.
 */
using Newtonsoft.Json;

namespace VelriLia.Common
{
    public class HtmlConvertRequest
    {
        public string Provider { get; set; } = "openai";

        public string TemplateId { get; set; }

        public string Content { get; set; }

        public string Format { get; set; }

        public string Model { get; set; }

        public string EditFromHtml { get; set; }

        public string EditFromContent { get; set; }

        public static HtmlConvertRequest FromString(string json)
        {
            // Newtonsoft throws on malformed JSON, and the JSON literal null yields a null
            // request.
            return JsonConvert.DeserializeObject<HtmlConvertRequest>(json);
        }
    }
}
