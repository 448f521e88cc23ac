using Newtonsoft.Json;

namespace VelriLia.Common.Entity
{
    public  class WddPptData
    {
        /// <summary>
        /// 生成PPT时的提示词
        /// </summary>
        public string Prompt { get; set; } = "工作总结大纲";

        /// <summary>
        /// 主题
        /// </summary>
        public string Subject { get; set; } = "商务";

        /// <summary>
        /// 模板id
        /// </summary>
        public string TemplateId { get; set; } = "9391";

        /// <summary>
        /// 大纲文本
        /// </summary>
        public string Outline { get; set; } = @"";

        /// <summary>
        /// 数据
        /// </summary>
        public string Data { get; set; } = @"";

        /// <summary>
        /// 输出语言
        /// </summary>
        public string Lang { get; set; } = "cn";

        /// <summary>
        /// 场景
        /// </summary>
        public string Scene { get; set; } = "finance";

        public string DataUrl { get; set; }
    }
}
