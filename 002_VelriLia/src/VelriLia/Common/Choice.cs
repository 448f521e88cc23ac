/*
 * Holds one choice entry that Newtonsoft.Json maps to the keys message, finish_reason, index and
 * delta. When serializing, message, finish_reason and delta are left out if they are null.
 */
using Newtonsoft.Json;
using VelriLia.Common;
using System;
namespace VelriLia.Common
{
    public class Choice
    {
        private Message message;

        private string finishReason;

        private int index;

        private Message delta;
        [JsonPropertyAttribute("message", NullValueHandling = NullValueHandling.Ignore)]
        public Message Message { get => message; set => message = value; }
        [JsonPropertyAttribute("finish_reason", NullValueHandling = NullValueHandling.Ignore)]
        public string FinishReason { get => finishReason; set => finishReason = value; }
        [JsonPropertyAttribute("index")]
        public int Index { get => index; set => index = value; }
        [JsonPropertyAttribute("delta", NullValueHandling = NullValueHandling.Ignore)]
        public Message Delta { get => delta; set => delta = value; }

        /// <summary>
        /// When isFinish is true, FinishReason becomes "stop", so finish_reason is written;
        /// otherwise it stays null and the key is left out. Index is 0 in both branches, and
        /// Message and Delta stay null until they are set.
        /// </summary>
        public Choice(bool isFinish = false)
        {
            if (isFinish)
            {
                this.FinishReason = "stop";
                this.Index = 0;
            }
            else
            {
                this.FinishReason = null;
                this.Index = 0;
            }
        }
    }
}
