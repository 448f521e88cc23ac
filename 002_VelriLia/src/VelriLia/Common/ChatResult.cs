/*
 * Couples a status string with a message; the only constructor demands both values.
 */
namespace VelriLia.Common
{
    public class ChatResult
    {
        public string Status { get; set; }
        public string Message { get; set; }

        public ChatResult(string status, string message)
        {
            Status = status;
            Message = message;
        }
    }
}
