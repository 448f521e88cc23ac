/*
 * Collects sampling settings and a growing list of chat messages for one request.
 */
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class BaiduRequest
    {
        public bool Stream { get; set; } = true;
        public double Temperature { get; set; }
        public double Top_p { get; set; }
        public double Penalty_score { get; set; }

        /// <summary>
        /// This is the only constructor, so all four settings, including Stream, always come from
        /// the caller.
        /// </summary>
        public BaiduRequest(bool stream, double temperature, double top_p, double penalty_score)
        {
            Stream = stream;
            Temperature = temperature;
            Top_p = top_p;
            Penalty_score = penalty_score;
        }

        public List<BaiduChatMessage> Messages { get; set; }
        /// <summary>
        /// Messages stays null until the first call, which creates the list; later calls append in
        /// order.
        /// </summary>
        public void AddMessage(BaiduChatMessage message)
        {
            if (Messages == null)
                Messages = new List<BaiduChatMessage>();
            Messages.Add(message);
        }
    }

}
