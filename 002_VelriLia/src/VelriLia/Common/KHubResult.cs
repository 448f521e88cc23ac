/*
 * Wraps a payload of type T with an integer status and a message.
 */
namespace VelriLia.Common
{
    public class KHubResult<T>
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }
}
