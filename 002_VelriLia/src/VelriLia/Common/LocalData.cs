/*
 * Bundles one user's local login state, device identifiers and session details. Every value is a
 * string except BrowserType, including LastTime and IsLogin.
 */
namespace VelriLia.Common
{
    public class LocalData
    {
        /// <summary>
        /// The parameters come in a different order from the property declarations below.
        /// Positional callers must follow this list: name, id, token, SN, password, phone, MAC, IP,
        /// last time, login flag, log, browser type.
        /// </summary>
        public LocalData(string userName, string userId, string token, string sn, string password, string phoneNO, string mac, string ip, string lastTime, string isLogin, string log, int browserType)
        {
            UserName = userName;
            UserId = userId;
            Token = token;
            SN = sn;
            Password = password;
            PhoneNO = phoneNO;
            Mac = mac;
            Ip = ip;
            LastTime = lastTime;
            IsLogin = isLogin;
            Log = log;
            BrowserType = browserType;
        }

        public string Mac { get; set; }

        public string Ip { get; set; }

        public string UserName { get; set; }

        public string PhoneNO { get; set; }

        public string Token { get; set; }

        public string UserId { get; set; }

        public string Password { get; set; }

        public string SN { get; set; }

        public string LastTime { get; set; }

        public string IsLogin { get; set; }

        public string Log { get; set; }

        public int BrowserType { get; set; }
    }
}
