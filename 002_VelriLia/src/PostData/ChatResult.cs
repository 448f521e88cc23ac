/*
 * Holds a status string and a message string, both filled by its only constructor.
 */
namespace PostData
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
