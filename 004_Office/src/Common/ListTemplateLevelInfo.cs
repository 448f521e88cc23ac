/*
 * Describes one level of a list template for JSON: a display name, an integer number style, a
 * number format string and a heading level. The JsonProperty attributes fix the JSON key for each
 * value.
 */
using Newtonsoft.Json;

namespace Office.Common
{
    public class ListTemplateLevelInfo
    {
        /// <summary>
        ///默认标题模版
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }


        /// <summary>
        /// 标题编号格式
        /// </summary>
        [JsonProperty("numberStyle")]
        public int NumberStyle { get; set; }
        /// <summary>
        /// 格式串
        /// </summary>
        [JsonProperty("numberFormat")]

        public string NumberFormat { get; set; }

        /// <summary>
        /// 标题级别
        /// </summary>
        [JsonProperty("level")]
        public int Level { get; set; }
    }

  
}
