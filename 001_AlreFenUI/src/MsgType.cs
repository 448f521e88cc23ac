/*
 * The kinds of chat entries: assistant replies, system notices and reasoning text.
 */
namespace AlreFen
{
    public enum MsgType
    {
        AssisText,
        AssisTextAndImages,
        AssisWebView,
        SysError,
        SysInfo,
        Thinking
    }
}
