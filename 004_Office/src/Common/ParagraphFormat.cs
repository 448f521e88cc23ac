using Newtonsoft.Json;

namespace Office.Common
{
    /// <summary>
    /// Paragraph settings read from JSON. A missing key reads as 0, so LineSpacingRule becomes 0,
    /// which is none of the listed rules 1 to 3. The values are stored without range checks.
    /// </summary>
    public class ParagraphFormat
    {
        /// <summary>
        /// 对齐方式
        /// </summary>
        [JsonProperty("alignment")]
        public int Alignment { get; set; }

        /// <summary>
        /// 段前距
        /// </summary>
        [JsonProperty("spaceBefore")]
        public double SpaceBefore { get; set; }
        /// <summary>
        /// 段后距
        /// </summary>
        [JsonProperty("spaceAfter")]
        public double SpaceAfter { get; set; }

        /// <summary>
        /// 行间距
        /// </summary>
        [JsonProperty("lineSpacing")]
        public double LineSpacing { get; set; }

        /// <summary>
        ///  行间距规则:1-最小值 2-固定行距 3-多倍行距
        /// </summary>
        [JsonProperty("lineSpacingRule")]
        public int LineSpacingRule { get; set; }


        /// <summary>
        /// 首行缩进
        /// </summary>
        [JsonProperty("firstLineIndent")]
        public int FirstLineIndent { get; set; }





    }

  
}
