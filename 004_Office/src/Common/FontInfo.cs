using Newtonsoft.Json;

namespace Office.Common
{
    /// <summary>
    /// A font read from JSON. A missing key leaves its property at the default: null strings, Size
    /// 0, Bold false.
    /// </summary>
    public class FontInfo
    {
        /// <summary>
        /// 字体名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }



        /// <summary>
        /// 字体大小
        /// </summary>

        [JsonProperty("size")]
        public int Size { get; set; }


        /// <summary>
        /// 是否加粗
        /// </summary>

        [JsonProperty("bold")]
        public bool Bold { get; set; }

        /// <summary>
        /// 字体颜色
        /// </summary>

        [JsonProperty("color")]
        public string Color { get; set; }
    }
}
