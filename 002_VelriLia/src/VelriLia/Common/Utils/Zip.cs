/*
 * Gives the MD5 of text as hex and DES-encrypts or decrypts UTF-8 text as Base64. Both DES methods
 * get their cipher from Des, which turns the key into eight ASCII bytes used as both key and IV,
 * so text encrypted with one key decrypts with any key whose first eight characters match.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace VelriLia.Common.Utils
{
    public class Zip
    {
        /// <summary>The MD5 of the text as 32 lowercase hex digits.</summary>
        public static string GetMD5_32(string text, Encoding encoding)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(encoding.GetBytes(text)))
                {
                    // Leading zeros are kept, so byte 10 gives "0a".
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        private const string DefaultDesKey = "VelriLia";

        /// <summary>DES of the UTF-8 text, as Base64; a null key means the add-in's own key. DESDecrypt reverses it.</summary>
        public static string DESEncrypt(string text, string key)
        {
            using (var des = Des(key))
            using (var encryptor = des.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string DESDecrypt(string data, string key)
        {
            using (var des = Des(key))
            using (var decryptor = des.CreateDecryptor())
            {
                var bytes = Convert.FromBase64String(data);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static DES Des(string key)
        {
            var des = DES.Create();
            // A short key is space-padded and a long one cut: "abc" becomes "abc" and five spaces.
            // ASCII encoding turns non-ASCII characters into '?'.
            des.Key = des.IV = Encoding.ASCII.GetBytes((key ?? DefaultDesKey).PadRight(8).Substring(0, 8));
            return des;
        }
    }
}
