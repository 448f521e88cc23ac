/*
 * Carries a named prompt with its version and the sender's user id, IP and MAC, the same fields as
 * PromptData plus Name.
 */
using System;

namespace PostData
{
    public class MacroPromptData
    {
       public string Prompt { get; set; }

       public double Version { get; set; }

       public string UserId { get; set; }

       public string IP { get; set; }

       public string Mac { get; set; }

       public string Name { get; set; }       

       /// <summary>
       /// Name comes first here, unlike the property order, and there is no parameterless
       /// constructor.
       /// </summary>
       public  MacroPromptData(string name,double version,string userId,string prompt,string ip,string mac)
        {
            UserId = userId;
            Prompt = prompt;
            Version = version;
            IP = ip;
            Mac = mac;
            Name = name;
        }
    }
}
