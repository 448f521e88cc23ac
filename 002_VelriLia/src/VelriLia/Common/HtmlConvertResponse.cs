/*
 * Carries a conversion result: the HTML, the model and template that produced it, token usage, and
 * elapsed time in milliseconds.
 */
namespace VelriLia.Common
{
    public class HtmlConvertResponse
    {
        public string Html { get; set; }

        public string Model { get; set; }

        public string TemplateId { get; set; }

        public TokenUsage Usage { get; set; }

        public long DurationMs { get; set; }
    }
}
