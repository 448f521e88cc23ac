using System.Collections.Generic;
using System.Text;

namespace VelriLia.Common
{
    public class ResultHelper
    {
        /// <summary>
        /// Each message becomes one line through its ToString; an empty list yields an empty
        /// string, and a null list throws.
        /// </summary>
        public static string ListMessagesToString(List<Message> messages)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var message in messages)
            {
                sb.AppendLine(message.ToString());
            }
            return sb.ToString();
        }
        public static string GetResultString(StreamResult result)
        {
            // Only the first choice is read; a missing choice list or a null or empty first delta text
            // gives "" rather than null.
            if (result.Choices == null || result.Choices.Length == 0 || string.IsNullOrEmpty(result.Choices[0].Delta?.Content))
            {
                return "";
            }
            else
           
                return result.Choices[0].Delta.Content;
        
        }
    }
}
