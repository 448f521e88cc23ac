/*
 * Groups a style library for JSON: an id and name, the styles it holds and one list template
 * shared by the whole library.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Office.Common
{
    public class StyleLib
    {

        /// <summary>
        /// 样式库ID
        /// </summary>
        [JsonProperty("libId")]

        public string LibId { get; set; }

        /// <summary>
        /// 样式名称
        /// </summary>
        [JsonProperty("libName")]
        public string LibName { get; set; }

        /// <summary>
        /// 样式列表
        /// </summary>
        [JsonProperty("styles")]

        public List<StyleInfo> Styles { get; set; }



        /// <summary>
        /// A single template object, not a list, so each library carries at most one.
        /// </summary>
        [JsonProperty("listTemplate")]

        public ListTemplateInfo ListTemplate { get; set; }
    }
}
