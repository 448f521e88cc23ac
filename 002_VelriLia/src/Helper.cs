using OfficeAI.Chat;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Helpers of the task panes and dialogs.
/// </summary>
public static class Helper
{
    public static int GetScreenWidth()
    {
        return Screen.PrimaryScreen.Bounds.Width;
    }

    /// <summary>An empty prompt is not sent.</summary>
    public static bool VerifyPrompt(string prompt)
    {
        return !string.IsNullOrWhiteSpace(prompt);
    }

    /// <summary>The reasoning text of a streamed chunk, or null.</summary>
    public static string GetThinkingText(ChatResult result)
    {
        return result?.Choices?.FirstOrDefault()?.Delta?.ReasoningContent;
    }

    /// <summary>Appends the chunk's content to the text so far and returns only this chunk's content.</summary>
    public static string ExtractChatContent(ChatResult result, ref string text)
    {
        var content = result?.Choices?.FirstOrDefault()?.Delta?.Content;
        text += content;
        return content;
    }
}
