/*
 * Extends RequestData with a Name and sets all of its request values in one constructor call.
 */
using System;
namespace VelriLia.Common
{
    public class MacroRequestData : RequestData
    {
        private string name;
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Only Name is declared here; the other eleven arguments go to inherited members. Every
        /// argument is copied as given, with no validation or defaults.
        /// </summary>
        public MacroRequestData(double version, string userId, string userToken, string ip, string mac, string name,
            string prompt, int maxTokens, double temp, double presencePenalty, double frequencyPenalty, int modelType)
        {
            this.Name = name;
            Version = version;
            Prompt = prompt;
            this.UserId = userId;
            this.UserToken = userToken;
            IP = ip;
            Mac = mac;
            MaxTokens = maxTokens;
            Temp = temp;
            PresencePenalty = presencePenalty;
            FrequencyPenalty = frequencyPenalty;
            ModelType = modelType;
        }
    }
}
