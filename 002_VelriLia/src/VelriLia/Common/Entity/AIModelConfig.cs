/*
 * Holds the connection settings for one AI model: an id, an API key, an API URL and an integer
 * server type, each a get/set property over a private field.
 */
namespace VelriLia.Common.Entity
{
    public class AIModelConfig
    {
        private string _modelId;
        private string _apikey;
        private string _apiurl;
        private int _servertype;
        public string ModelID { get => _modelId; set => _modelId = value; }
        public string APIKey { get => _apikey; set => _apikey = value; }
        public string APIUrl { get => _apiurl; set => _apiurl = value; }
        public int ServerType { get => _servertype; set => _servertype = value; }
    }
}
