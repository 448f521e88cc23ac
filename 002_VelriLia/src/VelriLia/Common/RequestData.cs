using Newtonsoft.Json;

namespace VelriLia.Common
{
    /// <summary>
    /// The request the hosted tools send; its properties are those of PostData.RequestData.
    /// Api_Top_p fills PresencePenalty and Api_N fills ModelType, in the PostData order.
    /// </summary>
    public class RequestData : PostData.RequestData
    {
        public RequestData()
        {
        }

        public RequestData(double version, string userId, string userToken, string ip, string mac, string prompt,
            int Api_MaxTokens = 8000, double Api_Temperature = 0.6, double Api_Top_p = 0.2, double Api_FrequencyPenalty = 0.2, int Api_N = 6, string name = "")
            : base(version, userId, userToken, ip, mac, prompt, Api_MaxTokens, Api_Temperature, Api_Top_p, Api_FrequencyPenalty, Api_N)
        {
        }

        /// <summary>
        /// The whole request as JSON: the hosted service reads it from the system message.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
