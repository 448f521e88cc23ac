/*
 * Carries a prompt with a numeric version and the sending user's id, IP and MAC.
 */
using System;

namespace PostData
{
    public class PromptData
    {
       public string Prompt { get; set; }

       public double Version { get; set; }

       public string UserId { get; set; }

       public string IP { get; set; }

       public string Mac { get; set; }

       

       /// <summary>
       /// Version comes first and userId precedes prompt. The other four arguments are all strings,
       /// so their order matters.
       /// </summary>
       public  PromptData(double version,string userId,string prompt,string ip,string mac)
        {
            UserId = userId;
            Prompt = prompt;
            Version = version;
            IP = ip;
            Mac = mac;
            
        }
    }
}
