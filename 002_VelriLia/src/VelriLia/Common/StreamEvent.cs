/*
 * Represents one streamed event. Type is "chunk" unless it is set, and Data holds a payload of any
 * type.
 */
namespace VelriLia.Common
{
    public class StreamEvent
    {
        public string Type { get; set; } = "chunk";

        public object Data { get; set; }
    }
}
