/*
 * Counts the tokens for one request. Nothing here enforces that TotalTokens equals the other two
 * counts added together.
 */
namespace VelriLia.Common
{
    public class TokenUsage
    {
        public int PromptTokens { get; set; }

        public int CompletionTokens { get; set; }

        public int TotalTokens { get; set; }
    }
}
