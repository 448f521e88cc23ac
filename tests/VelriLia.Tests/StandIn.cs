using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using VelriLia.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelriLia.Tests
{
    /// <summary>
    /// Starts the stand-in service once on a free port of this machine, points the service
    /// setting at it, and keeps the login and settings files in a folder of the test run's own.
    /// </summary>
    public static class StandIn
    {
        public static readonly string Url;

        private static HttpListener listener;

        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "velrilia-tests-" + Guid.NewGuid().ToString("N"));

        static StandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener = StandInService.Program.Start(Url);
            Environment.SetEnvironmentVariable("VELRILIA_SERVICE_URL", Url);
            Directory.CreateDirectory(Folder);
            Static.LoginFilePath = Path.Combine(Folder, "login.json");
            Static.LoginFilePath1 = Path.Combine(Folder, "login1.json");
            Static.ConfigFilePath = Path.Combine(Folder, "config.json");
        }

        /// <summary>Forgets any sign-in and settings, on disk and in Static.</summary>
        public static void Reset()
        {
            foreach (var f in Directory.GetFiles(Folder)) File.Delete(f);
            Static.LocalData = null;
            Static.GetAIModelConfig(true);
        }

        /// <summary>A saved sign-in, restored by Static from the login file.</summary>
        public static LocalData SignedIn()
        {
            var login = new LocalData("测试用户", "1001", "token-1001", "", "", "13800000000", "", "127.0.0.1", "", "1", "", 0);
            File.WriteAllText(Static.LoginFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(login));
            Static.LocalData = null;
            return Static.LocalData;
        }

        /// <summary>Runs the action while the service is down.</summary>
        public static void Down(Action action)
        {
            listener.Stop();
            try
            {
                action();
            }
            finally
            {
                listener = StandInService.Program.Start(Url);
            }
        }
    }
}
