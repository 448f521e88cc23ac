/*
 * Carries a data string and a type string; both may be set at construction or afterwards.
 */
namespace VelriLia.Common
{
    public class ChartRequestData
    {
        public string Data { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Leaves both values null so they can be assigned afterwards.
        /// </summary>
        public ChartRequestData() { }
        public ChartRequestData(string data, string type)
        {
            Data = data;
            Type = type;
        }
    }
}
