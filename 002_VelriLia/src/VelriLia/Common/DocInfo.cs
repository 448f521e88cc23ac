/*
 * Describes one document by name, extension, display name and id. Each is a separate string, and
 * nothing keeps them consistent.
 */
namespace VelriLia.Common
{
    public class DocInfo
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 后缀名称
        /// </summary>
        public string Extension { get; set; }

        public string DisplayName { get; set; }

        public string Id { get; set; }
    }
}
