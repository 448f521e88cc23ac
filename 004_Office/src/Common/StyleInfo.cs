/*
 * Describes one named style for JSON: its id and name, a comma-separated list of page-side styles,
 * the Word settings it maps to and a pattern string.
 */
using Newtonsoft.Json;

namespace Office.Common
{
    public class StyleInfo
    {
        /// <summary>
        /// 样式ID
        /// </summary>
        [JsonProperty("styleId")]
        public string StyleId { get; set; }
        /// <summary>
        /// 样式名称
        /// </summary>
        [JsonProperty("styleName")]
        public string StyleName { get; set; }

        /// <summary>
        /// 页面端样式 逗号分隔
        /// </summary>
        [JsonProperty("frontEndStyles")]
        public string FrontEndStyles { get; set; }


        /// <summary>
        /// The Word settings sit in this style's JSON as a nested object, not as flat keys.
        /// </summary>
        [JsonProperty("wordStyles")]
        public WordStyleInfo WordStyles { get; set; }


        /// <summary>
        /// Kept as plain text; like DisplayStyle.Regex, it is not compiled here.
        /// </summary>
        [JsonProperty("regex")]
        public string Regex { get; set; }
    }

    
}
