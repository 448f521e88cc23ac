using Newtonsoft.Json;
using System.Collections.Generic;

namespace Office.Common
{
    /// <summary>
    /// A multi-level list template. If the key is missing, TrailingCharacter stays 0, which is none
    /// of the listed values 1 to 3.
    /// </summary>
    public class ListTemplateInfo
    {
        /// <summary>
        /// Template id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 列表模板级别
        /// </summary>
        [JsonProperty("levels")]
        public List<ListTemplateLevelInfo> Levels { get; set; }

        /// <summary>
        ///  尾随字符 1-空格 2-制表符（默认）3-无
        /// </summary>

        [JsonProperty("trailingCharacter")]
        public int TrailingCharacter { get; set; }
    }

   
}
