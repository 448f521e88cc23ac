/*
 * Models a place-search response for Newtonsoft.Json. Each property carries a JsonProperty
 * attribute naming the camelCase JSON key it reads from and writes to, and is backed by a private
 * field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelriLia.Common.Entity
{
    /// <summary>
    /// 需要搜索的返回值
    /// </summary>
    public class SearchAddressResult
    {
        /// <summary>
        /// Count is kept as a string, so callers must parse it before using it as a number. If the
        /// key is missing, it stays null.
        /// </summary>
        private string _count;
        /// <summary>
        /// 检索到的POI个数
        /// </summary>
        [JsonProperty("count")]
        public string Count { get { return _count; } set { _count = value; } }

        /// <summary>
        /// 返回结果类型，即提交检索类型: 
        /// 1：普通检索
        /// 2：城市内检索
        /// 3：城市检索
        /// </summary>
        private int _resulttype;
        /// <summary>
        /// ResultType is an int, so a missing key leaves it at 0, which is not one of the
        /// documented types 1 to 3.
        /// </summary>
        [JsonProperty("resultType")]
        public int ResultType { get { return _resulttype; } set { _resulttype = value; } }
        /// <summary>
        /// 本次返回的POI列表侧
        /// </summary>
        private List<Poi> _pois;
        [JsonProperty("pois")]
        public List<Poi> Pois { get { return _pois; } set { _pois = value; } }

        /// <summary>
        /// Prompt has no comment of its own and is filled from the JSON key "prompt".
        /// </summary>
        private List<Prompt> _prompt;
        [JsonProperty("prompt")]
        public List<Prompt> Prompt { get { return _prompt; } set { _prompt = value; } }

        /// <summary>
        /// 状态信息
        /// </summary>
        private Status _status;
        [JsonProperty("status")]
        public Status Status { get { return _status; } set { _status = value; } }

        /// <summary>
        /// KeyWord is read from the mixed-case key "keyWord", not "keyword".
        /// </summary>
        private string _keyword;
        /// <summary>
        /// 检索关键词
        /// </summary>
        [JsonProperty("keyWord")]
        public string KeyWord { get { return _keyword; } set { _keyword = value; } }

    }
}
