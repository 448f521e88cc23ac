// Stand-in for the add-in's web service, which can't be had here: it serves on this machine
// (127.0.0.1) only the calls the add-in makes, from the small data files in data/.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace StandInService
{
    public class Program
    {
        private static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            Start(prefix);
            Console.WriteLine("Stand-in service on " + prefix + " (Enter stops it)");
            Console.ReadLine();
        }

        /// <summary>Starts serving on the prefix (an address on this machine) and returns the listener.</summary>
        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            listener.BeginGetContext(OnContext, listener);
            return listener;
        }

        private static void OnContext(IAsyncResult ar)
        {
            var listener = (HttpListener)ar.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, listener);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(context.Request, context.Response);
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                Write(context.Response, e.Message);
            }
        }

        private static void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath;
            var query = request.QueryString;
            if (path.EndsWith("/GetVerifyInfo"))
            {
                // the licence server: it always refuses
                Write(response, JsonConvert.SerializeObject(new { IsPass = false, IsValid = false }));
            }
            else if (path.EndsWith("/GetAppPrompts"))
            {
                var prompts = ReadData("prompts.json").Where(p => (string)p["Product"] == query["_product"]);
                Write(response, new JArray(prompts).ToString());
            }
            else if (path.EndsWith("/GetAppList"))
            {
                var hubs = ReadData("hubs.json").Where(h => (string)h["UserId"] == query["userId"]);
                Write(response, new JArray(hubs).ToString());
            }
            else
            {
                response.StatusCode = 404;
                Write(response, "not found: " + path);
            }
        }

        private static JArray ReadData(string name)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(DataDir, name)));
        }

        private static void Write(HttpListenerResponse response, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
