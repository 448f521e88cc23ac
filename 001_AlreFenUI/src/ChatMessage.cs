using System.Collections.Generic;

namespace AlreFen
{
    /// <summary>
    /// A reply handed to ChatUI.AddAssistantMessage.
    /// </summary>
    public class ChatMessage
    {
        public RoleType Role { get; set; }

        public MsgType MsgType { get; set; }

        public string Content { get; set; }

        public string ThinkingContent { get; set; }

        /// <summary>
        /// The images of an AssisTextAndImages message.
        /// </summary>
        public List<string> ImagePathList { get; set; }

        /// <summary>
        /// The page of an AssisWebView message; it takes precedence over Html.
        /// </summary>
        public string Url { get; set; }

        public string Html { get; set; }
    }
}
