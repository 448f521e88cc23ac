/*
 * Maps a JSON result by the keys flag, code, desc, count and data, with data read as InfoData.
 */
using Newtonsoft.Json;

namespace VelriLia.Common.Entity
{
    public class XunfeiPptResult
    {
        /// <summary>
        /// Flag stays true and Code stays 0 whenever the JSON leaves those keys out.
        /// </summary>
        [JsonProperty("flag")]
        public bool Flag { get; set; } = true;
        [JsonProperty("code")]
        public int Code { get; set; } = 0;
        [JsonProperty("desc")]
        public string Desc { get; set; }
        [JsonProperty("count")]
        public object Count { get; set; }
        [JsonProperty("data")]
        public InfoData Data { get; set; }
        public XunfeiPptResult()
        {
        }
    }
}
