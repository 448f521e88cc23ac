using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using VelriLia.Common.Entity;

namespace VelriLia.Common
{
    /// <summary>
    /// What the add-in keeps for the whole session: the service addresses, the sign-in and the model settings.
    /// </summary>
    public class Static
    {
        public const double VerNO = 1.0;

        private static readonly string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VelriLia");

        public static string LoginFilePath = Path.Combine(DataPath, "login.json");

        public static string LoginFilePath1 = Path.Combine(Path.GetTempPath(), "VelriLia_login.json");

        public static string ConfigFilePath = Path.Combine(DataPath, "config.json");

        /// <summary>
        /// What the pay page is given to activate: this machine's code.
        /// </summary>
        public static string License => Utils.CommonUtils.Mac;

        private static ConnectionManager _connectionManager;

        private static LocalData _localData;

        private static AIModelConfig _config;

        /// <summary>
        /// When set (VELRILIA_SERVICE_URL, or "ServiceUrl" in the settings file), every service address is this base address.
        /// </summary>
        public static string ServiceUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("VELRILIA_SERVICE_URL");
                return string.IsNullOrEmpty(url) ? (string)ReadConfig()["ServiceUrl"] : url;
            }
        }

        public static ConnectionManager ConnectionManager => _connectionManager ?? (_connectionManager = new ConnectionManager(ServiceUrl));

        /// <summary>
        /// The sign-in, restored from the login file that the sign-in dialog writes.
        /// </summary>
        public static LocalData LocalData
        {
            get => _localData ?? (_localData = ReadLogin(LoginFilePath) ?? ReadLogin(LoginFilePath1));
            set => _localData = value;
        }

        /// <summary>
        /// The add-in's folder, which holds Res/ (also when the assembly runs from a shadow copy).
        /// </summary>
        public static string GetRootPath()
        {
            return Path.GetDirectoryName(new Uri(typeof(Static).Assembly.CodeBase).LocalPath);
        }

        public static string GetTempPath()
        {
            return Path.Combine(Path.GetTempPath(), "VelriLia");
        }

        public static string GetTemplateInfoFile()
        {
            return Path.Combine(GetRootPath(), "Res", "TemplateInfo.json");
        }

        public static string GetTemplateInfoImagePath(string dirName)
        {
            return Path.Combine(GetRootPath(), "Res", dirName);
        }

        private static LocalData ReadLogin(string path)
        {
            try
            {
                return File.Exists(path) ? JsonConvert.DeserializeObject<LocalData>(File.ReadAllText(path)) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static JObject ReadConfig()
        {
            try
            {
                return File.Exists(ConfigFilePath) ? JObject.Parse(File.ReadAllText(ConfigFilePath)) : new JObject();
            }
            catch (Exception)
            {
                return new JObject();
            }
        }

        /// <summary>
        /// The model settings; reload reads the settings file again. Null while none are saved.
        /// </summary>
        public static AIModelConfig GetAIModelConfig(bool reload = false)
        {
            if (_config == null || reload)
            {
                _config = File.Exists(ConfigFilePath) ? ReadConfig().ToObject<AIModelConfig>() : null;
            }
            return _config;
        }

        public static void SaveConfig(AIModelConfig config)
        {
            var settings = ReadConfig();
            settings.Merge(JObject.FromObject(config));
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, settings.ToString());
            _config = config;
        }
    }
}
