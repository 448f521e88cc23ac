/*
 * Two constant UI strings, referenced by their names.
 */
namespace VelriLia.Office.Utils
{
    public static class Strings
    {
        public const string Activate = "激活";

        public const string ProcessFailed = "处理失败";
    }
}
