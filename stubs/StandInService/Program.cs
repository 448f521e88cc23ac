// Stand-in for the add-in's web service, which can't be had here: it serves on this machine
// (127.0.0.1) only the calls the add-in makes, from the small data files in data/.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace StandInService
{
    public class Program
    {
        private static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        /// <summary>The token issued at the last sign-in of each user id.</summary>
        private static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();

        /// <summary>How many chat requests were served.</summary>
        public static int ChatRequests;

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
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);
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
            else if (path.EndsWith("/api/v1/users/actions/login"))
            {
                var login = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
                var account = ReadData("accounts.json").FirstOrDefault(a => (string)a["account"] == (string)login["account"]);
                if (account == null || !string.Equals((string)account["passwordMd5"], (string)login["password"], StringComparison.OrdinalIgnoreCase))
                {
                    Write(response, JsonConvert.SerializeObject(new { message = "账号或密码错误" }));
                    return;
                }
                var token = Guid.NewGuid().ToString("N");
                Tokens[(string)account["id"]] = token;
                var user = new JObject(((JObject)account).Properties().Where(p => p.Name != "passwordMd5" && p.Name != "account"));
                Write(response, new JObject { ["accessToken"] = token, ["user"] = user }.ToString());
            }
            else if (path.EndsWith("/SetUserToken"))
            {
                Write(response, Tokens.TryGetValue(query["id"] ?? "", out var token) && token == query["token"] ? "1" : "0");
            }
            else if (path.EndsWith("/pay"))
            {
                // the billing service: nothing is ever paid here
                Write(response, $"<html><body><p>{WebUtility.HtmlEncode(query["phone"])}</p><p>{WebUtility.HtmlEncode(query["license"])}</p><p>未支付</p></body></html>", "text/html; charset=utf-8");
            }
            else if (path.EndsWith("/chat/completions"))
            {
                Chat(request, response);
            }
            else
            {
                response.StatusCode = 404;
                Write(response, "not found: " + path);
            }
        }

        /// <summary>
        /// An OpenAI-style streamed reply, computed from the last user message: its reasoning
        /// names the message, and the reply repeats it, a few characters an event.
        /// </summary>
        private static void Chat(HttpListenerRequest request, HttpListenerResponse response)
        {
            System.Threading.Interlocked.Increment(ref ChatRequests);
            var chat = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
            var auth = request.Headers["Authorization"] ?? "";
            if (auth.Trim() == "Bearer" || string.IsNullOrEmpty((string)chat["model"]))
            {
                response.StatusCode = 401;
                Write(response, "{\"error\":\"a key and a model are needed\"}");
                return;
            }
            var last = chat["messages"].LastOrDefault(m => (string)m["role"] == "user");
            var text = (string)last?["content"] ?? "";
            response.ContentType = "text/event-stream";
            response.SendChunked = true;
            using (var writer = new StreamWriter(response.OutputStream, new UTF8Encoding(false)))
            {
                void Send(object delta) => writer.Write("data: " + JsonConvert.SerializeObject(new { choices = new[] { new { index = 0, delta } } }) + "\n\n");
                Send(new { role = "assistant", content = "", reasoning_content = $"用户的消息有{text.Length}个字。" });
                var reply = "收到：" + text;
                for (var i = 0; i < reply.Length; i += 4)
                {
                    Send(new { content = reply.Substring(i, Math.Min(4, reply.Length - i)) });
                    writer.Flush();
                }
                writer.Write("data: [DONE]\n\n");
            }
            response.Close();
        }

        private static JArray ReadData(string name)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(DataDir, name)));
        }

        private static void Write(HttpListenerResponse response, string text, string type = "application/json; charset=utf-8")
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
