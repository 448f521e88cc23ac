/*
 * Holds one user and machine record where every field is a string, including the login flag and
 * last time, which are stored as text rather than bool or DateTime.
 */
namespace PostData
{
    public class LocalData
    {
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
        /// <summary>
        /// The parameter order differs from the property order: userId comes second, and mac and ip
        /// come near the end. Because all ten arguments are strings, a swapped argument still
        /// compiles.
        /// </summary>
        public LocalData(string userName,
            string userId,
            string token,
            string sn,
            string password,
            string phoneNO,
            string mac,
            string ip,
            string lastTime,
            string isLogin)
        {
            UserName = userName;
            UserId= userId;
            Token = token;
            SN= sn;
            Password = password;
            PhoneNO = phoneNO;
            Mac= mac;
            Ip= ip;
            LastTime= lastTime;
            IsLogin= isLogin;
        }
    }
}
