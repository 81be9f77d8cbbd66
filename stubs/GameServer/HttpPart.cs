// Plain stand-in for the game's server: answers "?act=Module.action" from reply files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The HTTP side. A request with an act (in the query or the form) is answered with
    /// acts/&lt;act&gt;.json, where {{name}} becomes, in this order: a built-in value (host, chatHost,
    /// chatPort, now), the request's field of that name, the last value that field had in an
    /// earlier request, or nothing. StaticData.getChangedData and StaticData.getConf are built from
    /// data/. An act with no file gets the error shape {"code":1,"msg":...,"data":null}.
    /// Where acts/&lt;act&gt;.chat.json is, answering the act also posts that chat message.
    /// A path with no act is a download: the file of public/ at that path, else 404.
    /// </summary>
    internal sealed class HttpPart
    {
        private static readonly Regex Placeholder = new Regex(@"\{\{(\w+)\}\}");
        private static readonly Regex SafeName = new Regex(@"^[A-Za-z0-9_]+(\.[A-Za-z0-9_]+)*$");

        private readonly Server mServer;
        private readonly HttpListener mListener = new HttpListener();
        private readonly List<ServedRequest> mRequests = new List<ServedRequest>();
        private readonly Dictionary<string, string> mRemembered = new Dictionary<string, string>();
        private readonly object mLock = new object();

        public HttpPart(Server server)
        {
            mServer = server;
            mListener.Prefixes.Add(server.Host);
        }

        public IList<ServedRequest> Requests
        {
            get
            {
                lock (mLock)
                {
                    return mRequests.ToList();
                }
            }
        }

        public void Start()
        {
            mListener.Start();
            Task.Run(acceptLoop);
        }

        public void Stop()
        {
            try
            {
                if (mListener.IsListening)
                {
                    mListener.Stop();
                }
                mListener.Close();
            }
            catch (Exception)
            {
            }
        }

        private async Task acceptLoop()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await mListener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => handle(context));
            }
        }

        private void handle(HttpListenerContext context)
        {
            try
            {
                Dictionary<string, string> fields = readFields(context.Request);
                string act;
                if (!fields.TryGetValue("act", out act) || string.IsNullOrEmpty(act))
                {
                    // A download (the game's CDN root is public/ here): the file of public/ at that path.
                    string file = Path.Combine(mServer.DataFolder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                    bool found = file.StartsWith(Path.Combine(mServer.DataFolder, "public") + Path.DirectorySeparatorChar) && File.Exists(file);
                    Server.WriteLog(context.Request.HttpMethod + " " + context.Request.RawUrl + (found ? " -> file" : " -> 404"));
                    write(context.Response, found ? 200 : 404, found ? File.ReadAllBytes(file) : new byte[0]);
                    return;
                }
                string reply = answer(act, fields);
                int code = replyCode(reply);
                lock (mLock)
                {
                    mRequests.Add(new ServedRequest { Act = act, Fields = fields, Code = code });
                    foreach (KeyValuePair<string, string> field in fields)
                    {
                        if (field.Key != "act")
                        {
                            mRemembered[field.Key] = field.Value;
                        }
                    }
                }
                Server.WriteLog(act + " " + describe(fields) + " -> code " + code);
                write(context.Response, 200, reply);
            }
            catch (Exception e)
            {
                Server.WriteLog("request failed: " + e.Message);
                try
                {
                    write(context.Response, 500, string.Empty);
                }
                catch (Exception)
                {
                }
            }
        }

        private string answer(string act, Dictionary<string, string> fields)
        {
            if (!SafeName.IsMatch(act))
            {
                return error("bad act " + act);
            }
            if (act == "StaticData.getChangedData")
            {
                return changedData();
            }
            if (act == "StaticData.getConf")
            {
                string dtype;
                fields.TryGetValue("dtype", out dtype);
                return conf(dtype);
            }
            string file = Path.Combine(mServer.DataFolder, "acts", act + ".json");
            // A reply of its own for one value of a field: acts/User.showGift.type2.json for type=2.
            string own = fields.Where(f => f.Key != "act" && SafeName.IsMatch(f.Key + f.Value))
                .Select(f => Path.Combine(mServer.DataFolder, "acts", act + "." + f.Key + f.Value + ".json")).FirstOrDefault(File.Exists);
            file = own ?? file;
            if (!File.Exists(file))
            {
                return error("no reply for " + act);
            }
            string text = File.ReadAllText(file, Encoding.UTF8);
            // acts/Team.teamCall.chat.json: {"channel", "type", "content"} posted to that chat channel.
            string chat = Path.Combine(mServer.DataFolder, "acts", act + ".chat.json");
            if (File.Exists(chat))
            {
                JObject post = JObject.Parse(fill(File.ReadAllText(chat, Encoding.UTF8), fields));
                mServer.Chat.Post((string)post["channel"], (int)post["type"], post["content"].ToString(Formatting.None));
            }
            return fill(text, fields);
        }

        private string fill(string text, Dictionary<string, string> fields)
        {
            return Placeholder.Replace(text, match => JsonText(value(match.Groups[1].Value, fields)));
        }

        private string value(string name, Dictionary<string, string> fields)
        {
            switch (name)
            {
                case "host":
                    return mServer.Host;
                case "chatHost":
                    return "127.0.0.1";
                case "chatPort":
                    return mServer.ChatPort.ToString();
                case "now":
                    return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            }
            string text;
            if (fields.TryGetValue(name, out text))
            {
                return text;
            }
            lock (mLock)
            {
                return mRemembered.TryGetValue(name, out text) ? text : string.Empty;
            }
        }

        /// <summary>
        /// {"code":0,"msg":"","data":{table name: version, ...}} for every data/*.json; the version
        /// is taken from the file's content, so an edited table gets a new one.
        /// </summary>
        private string changedData()
        {
            StringBuilder json = new StringBuilder("{\"code\":0,\"msg\":\"\",\"data\":{");
            bool first = true;
            foreach (string file in tableFiles())
            {
                if (!first)
                {
                    json.Append(',');
                }
                first = false;
                json.Append(JsonConvert.ToString(Path.GetFileNameWithoutExtension(file)));
                json.Append(':');
                json.Append(JsonConvert.ToString(version(file)));
            }
            json.Append("}}");
            return json.ToString();
        }

        /// <summary>{"code":0,"msg":"","data":{dtype: the table}} from data/&lt;dtype&gt;.json.</summary>
        private string conf(string dtype)
        {
            if (string.IsNullOrEmpty(dtype) || !SafeName.IsMatch(dtype) || dtype.Contains('.'))
            {
                return error("bad dtype " + dtype);
            }
            string file = Path.Combine(mServer.DataFolder, "data", dtype + ".json");
            if (!File.Exists(file))
            {
                return error("no table " + dtype);
            }
            string table = File.ReadAllText(file, Encoding.UTF8).Trim();
            return "{\"code\":0,\"msg\":\"\",\"data\":{" + JsonConvert.ToString(dtype) + ":" + table + "}}";
        }

        private IEnumerable<string> tableFiles()
        {
            string folder = Path.Combine(mServer.DataFolder, "data");
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal);
        }

        private static string version(string file)
        {
            byte[] hash = SHA256.HashData(File.ReadAllBytes(file));
            return Convert.ToHexString(hash, 0, 4).ToLowerInvariant();
        }

        private static string error(string msg)
        {
            return "{\"code\":1,\"msg\":" + JsonConvert.ToString(msg) + ",\"data\":null}";
        }

        private static int replyCode(string reply)
        {
            Match match = Regex.Match(reply, "\"code\"\\s*:\\s*(-?\\d+)");
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        /// <summary>The value escaped for the inside of a JSON string.</summary>
        private static string JsonText(string value)
        {
            string quoted = JsonConvert.ToString(value ?? string.Empty);
            return quoted.Substring(1, quoted.Length - 2);
        }

        private static string describe(Dictionary<string, string> fields)
        {
            return string.Join(" ", fields.Where(f => f.Key != "act").Select(f => f.Key + "=" + f.Value));
        }

        private static void write(HttpListenerResponse response, int status, string text)
        {
            response.ContentType = "application/json; charset=utf-8";
            write(response, status, Encoding.UTF8.GetBytes(text));
        }

        private static void write(HttpListenerResponse response, int status, byte[] bytes)
        {
            response.StatusCode = status;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }

        #region fields
        /// <summary>The query's fields, then the form's (url-encoded or multipart text parts).</summary>
        private static Dictionary<string, string> readFields(HttpListenerRequest request)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            string query = request.Url.Query;
            if (query.StartsWith("?"))
            {
                addUrlEncoded(fields, query.Substring(1));
            }
            if (!request.HasEntityBody)
            {
                return fields;
            }
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string type = request.ContentType ?? string.Empty;
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                addMultipart(fields, body, type);
            }
            else
            {
                addUrlEncoded(fields, Encoding.UTF8.GetString(body));
            }
            return fields;
        }

        private static void addUrlEncoded(Dictionary<string, string> fields, string text)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                fields[name] = value;
            }
        }

        private static void addMultipart(Dictionary<string, string> fields, byte[] body, string contentType)
        {
            Match boundaryMatch = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?");
            if (!boundaryMatch.Success)
            {
                return;
            }
            string text = Encoding.UTF8.GetString(body);
            string boundary = "--" + boundaryMatch.Groups[1].Value;
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headEnd < 0)
                {
                    continue;
                }
                Match name = Regex.Match(part.Substring(0, headEnd), "[;\\s]name=\"?([^\";\\r\\n]*)\"?");
                if (!name.Success)
                {
                    continue;
                }
                string value = part.Substring(headEnd + 4);
                if (value.EndsWith("\r\n", StringComparison.Ordinal))
                {
                    value = value.Substring(0, value.Length - 2);
                }
                fields[name.Groups[1].Value] = value;
            }
        }
        #endregion
    }
}
