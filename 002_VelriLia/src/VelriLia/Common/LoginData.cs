/*
 * Holds the account and password strings submitted for a login.
 */
namespace VelriLia.Common
{
    public class LoginData
    {
        public string account { get; set; }
        public string password { get; set; }
    }
}
