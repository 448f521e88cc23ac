/*
 * Models a chart payload for Newtonsoft.Json, mapping properties to lowercase JSON names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelriLia.Common
{
    public class EChartData
    {
        [JsonProperty("dataset")]
        public Dataset Dataset { get; set; }

        [JsonProperty("series")]
        public object Series { get; set; }
    }

    public class Dataset
    {
        [JsonProperty("source")]
        public List<object> Source { get; set; }
    }



    public class Series
    {
        public string name { get; set; }

        public string type { get; set; }
    }
}
