/*
 * Records one prompt, its result, four numeric settings, client identifiers and a timestamp; the
 * constructor copies each argument into its matching property, with no checks or defaults.
 */
using System;

namespace VelriLia.Common
{
    public class RequestMessage
    {
        public double Version { get; set; }
        public string UserId { get; set; }
        public string Prompt { get; set; }
        public string Result { get; set; }
        public double MaxTokens { get; set; }
        public double Temp { get; set; }
        public double PresencePenalty { get; set; }
        public double FrequencyPenalty { get; set; }
        public string IP { get; set; }
        public string Mac { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// The four doubles after result go to MaxTokens, Temp, PresencePenalty and
        /// FrequencyPenalty in that order; since they share a type, swapped arguments still
        /// compile.
        /// </summary>
        public RequestMessage(double version, string userId, string prompt, string result, double maxTokens, double temp, double presencePenalty, double frequencyPenalty, string ip, string mac, DateTime date)
        {
            this.Version = version;
            this.UserId = userId;
            this.Prompt = prompt;
            this.Result = result;
            this.MaxTokens = maxTokens;
            this.Temp = temp;
            this.PresencePenalty = presencePenalty;
            this.FrequencyPenalty = frequencyPenalty;
            this.IP = ip;
            this.Mac = mac;
            this.Date = date;
        }
    }
}
