using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace VelriLia.Common.Utils
{
    public class CommonUtils
    {
        /// <summary>
        /// The MAC address of the first network interface that is up; it identifies this machine.
        /// </summary>
        public static string Mac = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault() ?? "";

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string GetLocalIP()
        {
            return Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "127.0.0.1";
        }

        public static void WriteJsonFile(string path, string json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }

        public static void TryDeleteFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception e)
            {
                LogError(e.Message, "TryDeleteFile " + path);
            }
        }

        public static void LogError(string msg, string title)
        {
            LogHelper.Logger.Error(title + ": " + msg);
        }

        /// <summary>
        /// Opens the url in the default browser.
        /// </summary>
        public static void StartBrowser(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                LogError(ex.Message, "StartBrowser");
            }
        }
    }
}
