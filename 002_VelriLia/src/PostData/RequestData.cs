/*
 * Bundles a prompt with generation settings, a numeric model type, and the caller's id, token, IP
 * and MAC. The settings are a token limit, temperature, and presence and frequency penalties.
 */
using System;

namespace PostData
{
    public class RequestData
    {
        public double Version { get; set; }

        public string UserId { get; set; }

        public string IP { get; set; }
        
        public string Mac { get; set; }
       
        public string Prompt { get; set; }
       
        public int MaxTokens { get; set; }
        
        public double Temp { get; set; }
       
        public double PresencePenalty { get; set; }
        
        public double FrequencyPenalty { get; set; }

        public string UserToken { get; set; }

        public int ModelType { get; set; }
        /// <summary>
        /// Leaves the numeric settings at zero and the strings null until each property is
        /// assigned.
        /// </summary>
        public RequestData()
        {

        }
        /// <summary>
        /// userToken is the third argument here, although its property is declared near the end.
        /// The four tuning values follow prompt in the order maxTokens, temp, presencePenalty,
        /// frequencyPenalty, and modelType comes last.
        /// </summary>
        public RequestData(double version, string userId,string userToken,
            string ip, string mac,
            string prompt,
            int maxTokens, double temp, double presencePenalty, double frequencyPenalty,int modelType)
        {
            Version = version;
            UserId = userId;
            IP = ip;
            Mac = mac;
            Prompt = prompt;
            MaxTokens = maxTokens;
            Temp = temp;
            PresencePenalty = presencePenalty;
            FrequencyPenalty = frequencyPenalty;
            UserToken = userToken;
            ModelType = modelType;
        }
    }
}
