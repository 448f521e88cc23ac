/*
 * Builds a request-parameter object by reading six text values from a string in a fixed order.
 * Fields that the text does not supply are set to fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelriLia.Common
{
    public class ReqParameter
    {
        private int chatType;

        private string userName;

        private int userId;

        private string token;

        private string appId;

        private List<string> docIds;

        private double filterScore;

        private double temperature;

        private bool sparkWhenWithoutEmbedding;
        public int ChatType { get => chatType; set => chatType = value; }
        public string UserName { get => userName; set => userName = value; }
        public int UserId { get => userId; set => userId = value; }
        public string Token { get => token; set => token = value; }
        public string AppId { get => appId; set => appId = value; }
        public List<string> DocIds { get => docIds; set => docIds = value; }
        public double FilterScore { get => filterScore; set => filterScore = value; }
        public double Temperature { get => temperature; set => temperature = value; }
        public bool SparkWhenWithoutEmbedding { get => sparkWhenWithoutEmbedding; set => sparkWhenWithoutEmbedding = value; }

        /// <summary>
        /// Splits only on CR, LF and tab, not on spaces, so a value such as a name can contain
        /// inner spaces. A null str throws a NullReferenceException.
        /// </summary>
        public static ReqParameter FromString(string str)
        {
            ReqParameter result = new ReqParameter();
            char[] chs = new char[] { '\r', '\n', '\t' };
            var reqParams = str.Split(chs).ToList();
            // Trimming and then dropping empty pieces keeps the positions steady across blank
            // lines and CRLF pairs. For example, "u\r\n42\r\ntok\r\napp\r\n0.5\r\n0.7" gives
            // UserName "u", UserId 42, Token "tok", AppId "app", FilterScore 0.5 and Temperature
            // 0.7.
            reqParams = reqParams.Select(x => x.Trim()).Where(x => x != null && x.Length > 0).ToList();
            // Fewer than six values gives null instead of an exception; any values after the sixth
            // are ignored.
            if (reqParams.Count < 6)
            {
                return null;
            }
            // ChatType, DocIds and SparkWhenWithoutEmbedding do not come from the input. They are
            // always -1, null and false here.
            result.ChatType = -1;
            result.UserName = reqParams[0];
            // int.Parse and double.Parse throw on text that is not numeric, and double.Parse
            // follows the current culture's decimal separator.
            result.UserId = int.Parse(reqParams[1]);
            result.Token = reqParams[2];
            result.AppId = reqParams[3];
            result.DocIds = null;
            result.FilterScore = double.Parse(reqParams[4]);
            result.Temperature = double.Parse(reqParams[5]);
            result.SparkWhenWithoutEmbedding = false;
            return result;
        }
    }
}
