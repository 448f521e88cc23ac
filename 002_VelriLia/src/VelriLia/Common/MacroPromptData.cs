/*
 * Carries a named prompt with its version number and the caller's user id, IP and MAC strings as
 * plain settable properties.
 */
using System;
namespace VelriLia.Common
{
    public class MacroPromptData
    {
        private string prompt;
        private double version;
        private string userId;
        private string ip;
        private string mac;
        private string name;
        public string Prompt { get => prompt; set => prompt = value; }
        public double Version { get => version; set => version = value; }
        public string UserId { get => userId; set => userId = value; }
        public string IP { get => ip; set => ip = value; }
        public string Mac { get => mac; set => mac = value; }
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Each argument is copied straight to its property with no checks, so null strings and any
        /// version value pass through. The parameter order (name, version, userId, prompt, ip, mac)
        /// differs from the order of the properties, so check it at call sites.
        /// </summary>
        public MacroPromptData(string name, double version, string userId, string prompt, string ip, string mac)
        {
            Name = name;
            Version = version;
            Prompt = prompt;
            this.UserId = userId;
            IP = ip;
            Mac = mac;
        }
    }
}
