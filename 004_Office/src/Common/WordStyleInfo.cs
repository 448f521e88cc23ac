/*
 * Carries the Word-side part of a style for JSON: an integer base style, nested font and paragraph
 * settings, a level and the style to use for the next paragraph.
 */
using Newtonsoft.Json;

namespace Office.Common
{
    /// <summary>
    /// Word样式信息
    /// </summary>
    public class WordStyleInfo
    {
        /// <summary>
        /// 样式基础类型
        /// </summary>
        [JsonProperty("baseStyle")]

        public int BaseStyle { get; set; }

        /// <summary>
        /// 字体
        /// </summary>

        [JsonProperty("font")]

        public FontInfo Font { get; set; }

        /// <summary>
        /// 段落样式
        /// </summary>

        [JsonProperty("paragraphFormat")]

        public ParagraphFormat ParagraphFormat { get; set; }
      
        /// <summary>
        /// 级别
        /// </summary>

        [JsonProperty("level")]

        public int Level { get; set; }

        /// <summary>
        /// The next style is named by a string, not by a nested object.
        /// </summary>
        [JsonProperty("nextParagraphStyle")]

        public string NextParagraphStyle { get; set; }
    }
}
