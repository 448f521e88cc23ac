namespace VelriLia.Common.Entity
{
    /// <summary>
    /// MD转PPT 的对象
    /// </summary>
    public class WddPptData2MD
    {
        /// <summary>
        /// 生成PPT时的提示词
        /// </summary>
        public string Prompt { get; set; } = "工作总结大纲";

        /// <summary>
        /// 主题
        /// </summary>
        public string Subject { get; set; } = "商务";


        public string DataUrl { get; set; } = @"";

        /// <summary>
        /// 语言
        /// </summary>
        public string Lang { get; set; } = "cn";

        /// <summary>
        /// 场景
        /// </summary>
        public string Scene { get; set; } = "finance";
    }
}
