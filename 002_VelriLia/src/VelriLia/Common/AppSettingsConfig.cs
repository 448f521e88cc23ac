/*
 * Holds application settings. When a value is not set, it falls back to a null directory, 50000
 * characters, or a timeout of 0 seconds.
 */
namespace VelriLia.Common
{
    public class AppSettingsConfig
    {
        /// <summary>Skill 目录路径</summary>
        public string SkillsDirectory { get; set; }

        /// <summary>rawContent 最大长度</summary>
        public int MaxRawContentLength { get; set; } = 50000;

        /// <summary>LLM 请求超时（秒）</summary>
        public int RequestTimeoutSeconds { get; set; }
    }
}
