using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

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

        /// <summary>
        /// Posts the request to the hosted service's api (under GetGenUrl) and returns its answer;
        /// a failed or timed-out attempt (timeout seconds each) is tried again, three times at most.
        /// </summary>
        public static async Task<string> GenerateAutoRetry(RequestData data, string api, int timeout)
        {
            var policy = Policy.Handle<HttpRequestException>().Or<TaskCanceledException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(attempt));
            return await policy.ExecuteAsync(() => HttpHelper.PostAsync(Static.ConnectionManager.GetGenUrl() + api, JsonConvert.SerializeObject(data), timeout)).ConfigureAwait(false);
        }

        /// <summary>The bytes at the url, or null when they can't be had.</summary>
        public static async Task<byte[]> LoadImageDataAsync(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    return await client.GetByteArrayAsync(url).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                LogError(e.Message, "LoadImageDataAsync " + url);
                return null;
            }
        }

        public static string GetOrCreatePath(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        public static string GetTimestamp()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>Ten random letters, usable as a macro name.</summary>
        public static string RandomString()
        {
            var random = new Random();
            return new string(Enumerable.Range(0, 10).Select(i => (char)('a' + random.Next(26))).ToArray());
        }

        public static void ReleaseCOMObject(object obj)
        {
            if (obj != null && Marshal.IsComObject(obj))
            {
                Marshal.ReleaseComObject(obj);
            }
        }

        /// <summary>The message of the exception and of each inner one, a line each, indented by depth.</summary>
        public static string GetNestedExceptionMessages(Exception ex, int level = 0)
        {
            if (ex == null)
            {
                return "";
            }
            return new string(' ', level * 2) + ex.Message + Environment.NewLine + GetNestedExceptionMessages(ex.InnerException, level + 1);
        }

        /// <summary>
        /// Markdown headings as a tree: the first heading is the root, and each later heading hangs
        /// under the nearest heading before it with fewer #; other lines are skipped.
        /// </summary>
        public static Theme ParseMarkdownToTheme(string markdown)
        {
            var root = new Theme { ThemeName = "", SubThemes = new List<Theme>() };
            var parents = new Stack<KeyValuePair<int, Theme>>();
            foreach (var line in (markdown ?? "").Split('\n'))
            {
                var m = Regex.Match(line.Trim(), @"^(#+)\s*(.+)$");
                if (!m.Success)
                {
                    continue;
                }
                var level = m.Groups[1].Length;
                var theme = new Theme { ThemeName = m.Groups[2].Value.Trim(), SubThemes = new List<Theme>() };
                if (parents.Count == 0 && root.ThemeName.Length == 0)
                {
                    root = theme;
                }
                else
                {
                    while (parents.Count > 0 && parents.Peek().Key >= level)
                    {
                        parents.Pop();
                    }
                    (parents.Count > 0 ? parents.Peek().Value : root).SubThemes.Add(theme);
                }
                parents.Push(new KeyValuePair<int, Theme>(level, theme));
            }
            return root;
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
