/*
 * Holds a login result: a numeric user id, a token, VIP, validity and pass flags, a usage count, a
 * last-time stamp, and primary and backup server and web URLs.
 */
using System;

namespace PostData
{
    public class UserLoginInfo
    {
        public Int32 UserId { get; set; }
        public string Token { get; set; }

        public bool IsVIP { get; set; }
        public bool IsValid { get; set; }
        public int Usage { get; set; }
        public DateTime WordGptLastTime { get; set; }
        public bool IsPass { get; set; }
        public string ServerUrl { get; set; }
        public string WebUrl { get; set; }
        public string BackupServerUrl { get; set; }
        public string BackupWebUrl { get; set; }

        /// <summary>
        /// Sets only six properties, so IsPass and the four URL properties stay false or null
        /// unless they are assigned afterwards.
        /// </summary>
        public UserLoginInfo(int id,string token,DateTime wordGptLastTime,bool isVIP,bool isValid,int usage)
        {
            UserId = id;
            Token = token;
            WordGptLastTime = wordGptLastTime;
            IsVIP= isVIP;
            IsValid = isValid;
            Usage = usage;
        }
        /// <summary>
        /// Leaves UserId and Usage at zero, the flags false, WordGptLastTime at DateTime.MinValue
        /// and the strings null.
        /// </summary>
        public UserLoginInfo()
        {

        }
    }
}
