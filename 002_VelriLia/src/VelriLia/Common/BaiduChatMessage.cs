/*
 * Pairs a role string with message content; both are required at construction.
 */
namespace VelriLia.Common
{
    public class BaiduChatMessage
    {
        public string Role { get; set; }
        public string Content { get; set; }

        public BaiduChatMessage(string role, string content)
        {
            Role = role;
            Content = content;
        }
    }
}
