// STAND-IN for the cloud service that IxmeFen works through and that can't be had here: the
// business API (the S_* messages at NetConfig.serverURL), the signed device API (the SDK_* forms
// posted to sdk/gateway there), the analytics collector and the login site. The real service
// commands the cameras; this one answers from its own store (store.json beside it: devices,
// recordings, alarm messages, the client version) and writes what a request changes back to it.
// The addresses that it hands out (live streams, recordings, update packages) point at files in
// files/ beside it, which it serves. Start: CloudService.exe <port>; it listens on
// http://127.0.0.1:<port>/ only (see Start for Windows without admin rights).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CloudService
{
    public static class Program
    {
        public static Store Store;

        /// <summary>Logins sent from the login page and not yet taken by pc/login: paras → { account, remember }.</summary>
        public static readonly Dictionary<string, string[]> Logins = new Dictionary<string, string[]>();

        /// <summary>appsecret: the AES key of the signed device API's params, as in IxmeFen's App.config.</summary>
        static readonly string m_Secret = System.Configuration.ConfigurationManager.AppSettings["appsecret"] ?? "";

        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: CloudService.exe <port>");
                return 1;
            }
            Store = Store.Load(Beside("store.json"));
            HttpListener listener = Start(port);
            Console.WriteLine("cloud service stand-in on " + listener.Prefixes.First() + " (store " + Store.Path + ")");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        /// <summary>
        /// http://127.0.0.1:port/ needs admin rights or a URL ACL on Windows
        /// (netsh http add urlacl url=http://127.0.0.1:port/ user=%USERNAME%); without them the
        /// stand-in takes http://localhost:port/, which any user may, and IxmeFen's settings must
        /// then name localhost.
        /// </summary>
        static HttpListener Start(int pPort)
        {
            foreach (string host in new[] { "127.0.0.1", "localhost" })
            {
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://" + host + ":" + pPort + "/");
                try
                {
                    listener.Start();
                    return listener;
                }
                catch (HttpListenerException ex)
                {
                    Console.WriteLine("can't listen on http://" + host + ":" + pPort + "/: " + ex.Message);
                    listener.Close();
                }
            }
            throw new InvalidOperationException("no address to listen on");
        }

        public static string Beside(params string[] pParts)
        {
            return Path.Combine(new[] { AppDomain.CurrentDomain.BaseDirectory }.Concat(pParts).ToArray());
        }

        static void Handle(HttpListenerContext pContext)
        {
            string path = pContext.Request.Url.AbsolutePath.Trim('/');
            try
            {
                Req req = new Req(pContext.Request);
                if (path.StartsWith("files/"))
                    ServeFile(pContext, Uri.UnescapeDataString(path.Substring(6)));
                else if (path == "login")
                    LoginPage(pContext, req);
                else if (path == "loginReturn")
                    Send(pContext, 200, "text/html", "<html><head><title>登录成功</title></head><body>登录成功</body></html>");
                else
                {
                    JObject reply = Answer(path, req);
                    Send(pContext, reply == null ? 404 : 200, "application/json", (reply ?? new JObject { ["code"] = 404, ["msg"] = "no route " + path }).ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(path + ": " + ex);
                try { Send(pContext, 500, "text/plain", ex.Message); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The JSON reply: code 0 and msg "ok", overlaid with the handler's fields; a Fail gives its
        /// code and msg. sdk/gateway is routed by its form's method, with the fields of its
        /// decrypted data, and its replies carry CODE too. null for an unknown request (HTTP 404).
        /// </summary>
        static JObject Answer(string pPath, Req pReq)
        {
            bool sdk = pPath == "sdk/gateway";
            string key = sdk ? pReq["method"] : pPath;
            JObject reply = new JObject { ["code"] = 0, ["msg"] = "ok" };
            Func<Req, object> route;
            if (!Routes.Table.TryGetValue(key, out route))
            {
                Console.WriteLine(pPath + " " + key + " → 404");
                return null;
            }
            lock (Store)
            {
                try
                {
                    if (sdk)
                        pReq.AddSdkData(Decrypt(pReq["params"]));
                    object data = route(pReq);
                    if (data != null)
                        reply.Merge(JObject.FromObject(data));
                }
                catch (Fail ex)
                {
                    reply["code"] = ex.Code;
                    reply["msg"] = ex.Message;
                }
            }
            if (sdk)
                reply["CODE"] = reply["code"].ToString();
            Console.WriteLine(pPath + (sdk ? " " + key : "") + " → " + reply["code"]);
            return reply;
        }

        /// <summary>params of the signed device API: AES-CBC (key appsecret, IV its characters 16-31) of "accessToken=..&amp;data=json", in hex.</summary>
        static string Decrypt(string pHex)
        {
            try
            {
                byte[] data = Enumerable.Range(0, pHex.Length / 2).Select(i => Convert.ToByte(pHex.Substring(i * 2, 2), 16)).ToArray();
                using (RijndaelManaged aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(m_Secret), IV = Encoding.UTF8.GetBytes(m_Secret.Substring(16, 16)), Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
                {
                    string text = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                    int at = text.IndexOf("&data=");
                    return at < 0 ? "{}" : text.Substring(at + 6);
                }
            }
            catch (Exception ex)
            {
                throw new Fail(1, "params 无法解密（appsecret 不同？）：" + ex.Message);
            }
        }

        /// <summary>
        /// The login site: GET shows the form; POST takes it and returns to returnUrl with a paras
        /// value that pc/login turns into a token. Any account is taken; the password isn't checked.
        /// </summary>
        static void LoginPage(HttpListenerContext pContext, Req pReq)
        {
            string account = pReq["account"].Trim();
            if (pContext.Request.HttpMethod == "POST" && account.Length > 0)
            {
                string paras = Guid.NewGuid().ToString("N");
                lock (Store)
                    Logins[paras] = new[] { account, pReq["remember"] == "on" ? "true" : "false" };
                string returnUrl = pReq["returnUrl"];
                pContext.Response.Redirect(returnUrl + (returnUrl.Contains("?") ? "&" : "?") + "paras=" + paras);
                pContext.Response.Close();
                Console.WriteLine("login " + account + " → " + returnUrl);
                return;
            }
            Send(pContext, 200, "text/html", "<html><head><meta charset=\"utf-8\"><title>登录</title></head><body>"
                + "<form method=\"post\" action=\"/login\">"
                + "<input type=\"hidden\" name=\"returnUrl\" value=\"" + WebUtility.HtmlEncode(pReq["returnUrl"]) + "\">"
                + "<p>账号 <input name=\"account\"></p><p>密码 <input name=\"password\" type=\"password\"></p>"
                + "<p><label><input name=\"remember\" type=\"checkbox\"> 记住账号</label></p>"
                + "<p><button type=\"submit\">登录</button></p></form></body></html>");
        }

        /// <summary>A file of files/, whole or the byte range asked for (players seek in it).</summary>
        static void ServeFile(HttpListenerContext pContext, string pName)
        {
            string file = Beside("files", Path.GetFileName(pName));
            if (!File.Exists(file))
            {
                Send(pContext, 404, "text/plain", "no file " + pName);
                return;
            }
            HttpListenerResponse response = pContext.Response;
            using (FileStream stream = File.OpenRead(file))
            {
                long start = 0, end = stream.Length - 1;
                string range = pContext.Request.Headers["Range"];
                if (range != null && range.StartsWith("bytes="))
                {
                    string[] ends = range.Substring(6).Split(',')[0].Split('-');
                    if (ends[0] == "")
                        start = Math.Max(0, stream.Length - long.Parse(ends[1]));
                    else
                        start = long.Parse(ends[0]);
                    if (ends[0] != "" && ends[1] != "")
                        end = Math.Min(end, long.Parse(ends[1]));
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + stream.Length);
                }
                Console.WriteLine("files/" + pName + " " + (range ?? "") + " → " + response.StatusCode);
                response.AddHeader("Accept-Ranges", "bytes");
                response.ContentType = file.EndsWith(".mp4") ? "video/mp4" : "application/octet-stream";
                response.ContentLength64 = Math.Max(0, end - start + 1);
                stream.Position = start;
                byte[] buffer = new byte[64 * 1024];
                for (long left = response.ContentLength64; left > 0;)
                {
                    int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
                    if (read <= 0)
                        break;
                    response.OutputStream.Write(buffer, 0, read);
                    left -= read;
                }
            }
            response.Close();
        }

        static void Send(HttpListenerContext pContext, int pStatus, string pType, string pText)
        {
            byte[] body = Encoding.UTF8.GetBytes(pText);
            pContext.Response.StatusCode = pStatus;
            pContext.Response.ContentType = pType + "; charset=utf-8";
            pContext.Response.ContentLength64 = body.Length;
            pContext.Response.OutputStream.Write(body, 0, body.Length);
            pContext.Response.Close();
        }
    }

    /// <summary>A request: its query and form fields (and the signed API's data fields), its body.</summary>
    public class Req
    {
        public readonly HttpListenerRequest Http;
        public readonly byte[] Body;
        readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Req(HttpListenerRequest pHttp)
        {
            Http = pHttp;
            using (MemoryStream body = new MemoryStream())
            {
                pHttp.InputStream.CopyTo(body);
                Body = body.ToArray();
            }
            AddForm(pHttp.Url.Query.TrimStart('?'));
            if ((pHttp.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                AddForm(Text);
        }

        public string this[string pKey]
        {
            get { string value; return m_Fields.TryGetValue(pKey, out value) ? value : ""; }
        }

        public string Text => Encoding.UTF8.GetString(Body);

        /// <summary>This service's own address, for the addresses that it hands out.</summary>
        public string Base => "http://" + Http.Url.Authority + "/";

        public string FileUrl(string pFile) => Base + "files/" + Uri.EscapeDataString(pFile ?? "");

        /// <summary>The device that the field names; a Fail if the store has none.</summary>
        public Device Device(string pKey = "deviceCode")
        {
            return Program.Store.Find(this[pKey]) ?? throw new Fail(1, "设备不存在：" + this[pKey]);
        }

        public void AddSdkData(string pJson)
        {
            foreach (JProperty field in JObject.Parse(pJson).Properties())
                m_Fields[field.Name] = field.Value.ToString();
        }

        void AddForm(string pText)
        {
            foreach (string pair in pText.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int at = pair.IndexOf('=');
                string key = at < 0 ? pair : pair.Substring(0, at);
                m_Fields[Unescape(key)] = at < 0 ? "" : Unescape(pair.Substring(at + 1));
            }
        }

        static string Unescape(string pText)
        {
            try { return Uri.UnescapeDataString(pText.Replace('+', ' ')); }
            catch (UriFormatException) { return pText; }
        }
    }

    /// <summary>A refused request: the reply carries this code and message.</summary>
    public class Fail : Exception
    {
        public readonly int Code;

        public Fail(int pCode, string pMessage) : base(pMessage)
        {
            Code = pCode;
        }
    }
}
