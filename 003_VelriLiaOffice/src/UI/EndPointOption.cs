/*
 * Plain holder of model name, key and endpoint; no value is checked.
 */
namespace VelriLia.Office.UI
{
    /// <summary>
    /// 模型服务地址、模型名和密钥
    /// </summary>
    public class EndPointOption
    {
        public string Model { get; set; }

        public string Key { get; set; }

        public string EndPoint { get; set; }
    }
}
