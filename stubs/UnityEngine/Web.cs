// Stand-in for UnityEngine: WWW and WWWForm (real HTTP through HttpClient, done on a later frame) and JsonUtility (Newtonsoft).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> _fields = new List<(string, byte[], string, string)>();
        readonly string _boundary = "----StandIn" + Guid.NewGuid().ToString("N");
        bool Multipart => _fields.Any(f => f.fileName != null);

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => _fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            _fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + _boundary + "\"" : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!Multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f =>
                        WWW.EscapeURL(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.data)))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in _fields)
                {
                    W("--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    if (f.fileName != null) W("; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime);
                    W("\r\n\r\n"); ms.Write(f.data, 0, f.data.Length); W("\r\n");
                }
                W("--" + _boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    // The request starts at construction; isDone turns true at the start of the first frame after the reply came.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Task<(byte[] body, string error, Dictionary<string, string> headers)> _task;
        byte[] _bytes = new byte[0];
        Texture2D _texture;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            _task = Send(request);
            EngineHost.s_requests.Add(this);
        }

        static async Task<(byte[], string, Dictionary<string, string>)> Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await s_client.SendAsync(request).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    var error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return (body, error, headers);
                }
            }
            catch (Exception e)
            {
                return (new byte[0], (e.InnerException ?? e).Message, new Dictionary<string, string>());
            }
            finally { request.Dispose(); }
        }

        internal bool TryFinish()
        {
            if (!_task.IsCompleted) return false;
            var (body, err, headers) = _task.Result;
            _bytes = body; error = err; responseHeaders = headers;
            isDone = true;
            return true;
        }

        public string url { get; }
        public bool isDone { get; private set; }
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Only 0 before the reply is taken and 1 after it, whereas Unity reports the fraction
        /// downloaded in between.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        /// <summary>
        /// The same two values for upload progress, unlike Unity, which reports the fraction
        /// uploaded.
        /// </summary>
        public float uploadProgress => isDone ? 1f : 0f;
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public byte[] bytes => _bytes;
        public int bytesDownloaded => _bytes.Length;
        public string text
        {
            get
            {
                if (!isDone) return "";
                var s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public Texture2D texture { get { if (_texture == null) { _texture = new Texture2D(2, 2); _texture.LoadImage(_bytes); } return _texture; } }
        public Texture2D textureNonReadable => texture;
        /// <summary>
        /// Returns an empty clip and ignores the downloaded bytes, whereas Unity builds the clip
        /// from the response data.
        /// </summary>
        public AudioClip GetAudioClip() => new AudioClip();
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(_bytes);
        public void Dispose() => EngineHost.s_requests.Remove(this);

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s ?? "");
        /// <summary>
        /// The encoding argument is ignored and UTF-8 is always used, while Unity encodes with the
        /// encoding it is given.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) => EscapeURL(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s ?? "");
        /// <summary>
        /// Likewise ignores the encoding, unlike Unity.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e) => UnEscapeURL(s);
    }

    // Public fields and [SerializeField] private ones, as Unity's serializer sees them.
    public static class JsonUtility
    {
        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !list.Any(m => m.Name == f.Name))
                            list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) =>
            string.IsNullOrEmpty(json) ? (type.IsValueType ? Activator.CreateInstance(type) : null) : JsonConvert.DeserializeObject(json, type, s_settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }
    }
}
