// Stand-in for UnityEngine: Resources and blank assets (TextAsset from files, placeholders for everything else).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        internal static void ClearCache() => s_cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        // A file under EngineHost.ResourcesRoot (any extension but .prefab) gives a TextAsset; anything else a blank of the asked type.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            var last = path.Contains('/') ? path.Substring(path.LastIndexOf('/') + 1) : path;
            // Unity gives null for a path with no asset; in this stub a missing path gives null
            // only for TextAsset, an abstract type or a type that is no Object, and every other
            // type gets the placeholder prefab (or what its GetComponent gives) or a blank object.
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var text = Cached(path, typeof(TextAsset), () => FindFile(path) is string file ? new TextAsset(File.ReadAllBytes(file)) { name = last } : null);
                if (text != null || type == typeof(TextAsset)) return text;
            }
            // No type, GameObject or a component: the one placeholder prefab of that path.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = (GameObject)Cached(path, typeof(GameObject), () => Placeholders.NewPrefab(last, FindFile(path + ".prefab")));
                return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            return Cached(path, type, () => { var o = (Object)Activator.CreateInstance(type, true); o.name = last; return o; });
        }

        static Object Cached(string path, Type type, Func<Object> make)
        {
            if (s_cache.TryGetValue((path, type), out var o) && o != null) return o;
            o = make();
            if (o != null) s_cache[(path, type)] = o;
            return o;
        }

        // Case-insensitive search for "dir/name.*" under the root, as Unity's Resources ignore case.
        static string FindFile(string path)
        {
            var dir = EngineHost.ResourcesRoot;
            if (!Directory.Exists(dir)) return null;
            var parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Directory.EnumerateDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            var name = parts[parts.Length - 1];
            // Unity's Resources paths leave the extension out; here a name that includes its
            // extension also matches, and a .meta file never does.
            return Directory.EnumerateFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)
                                  || string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Always empty here, unlike Unity, which returns every asset in that folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static Object[] LoadAll(string path) => new Object[0];
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset is loaded during this call, so the request holds it at once; Unity loads it in
        /// the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Blank prefabs: a placeholder GameObject makes the children and components that are asked of it.
    static class Placeholders
    {
        static readonly HashSet<Type> s_filling = new HashSet<Type>();

        // A "<path>.prefab" file holds what the prefab has and wires in the editor.
        internal static GameObject NewPrefab(string name, string prefabFile)
        {
            var go = new GameObject(name, true, true, true);
            if (prefabFile == null) return go;
            // One line a thing the prefab has, made in the file's order: "child/path" a child; "child/path = Component"
            // that child carries that component; "child/path/Component.field = value" a serialized value,
            // set before its Awake (for an object or an array, what is at the path(s) it names, by commas), or at
            // once for what is no MonoBehaviour (GameObject.active, RectTransform.anchoredPosition = x, y);
            // "button/path: method" (below) the button's click sends that method up to the view.
            var lines = File.ReadAllLines(prefabFile).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            foreach (var line in lines.Where(l => !l.Contains(':')))
            {
                var path = line.Split('=')[0].Trim();
                var slash = path.LastIndexOf('/');
                if (!line.Contains('=')) go.transform.Find(path);
                else if (path.Substring(slash + 1).Contains('.'))
                {
                    var at = slash > 0 ? go.transform.Find(path.Substring(0, slash)).gameObject : go;
                    var field = path.Substring(slash + 1).Split('.');
                    var type = field[0] == "GameObject" ? null : ComponentType(field[0]);
                    if (typeof(MonoBehaviour).IsAssignableFrom(type)) at.prefabValues[path.Substring(slash + 1)] = line.Split('=')[1].Trim();
                    else SetValue(type == null ? at : (object)at.GetComponent(type), field[1], line.Split('=')[1].Trim());
                }
                else go.transform.Find(path).gameObject.AddComponent(ComponentType(line.Split('=')[1].Trim()));
            }
            foreach (var line in lines.Where(l => l.Contains(':')))
            {
                var button = go.transform.Find(line.Substring(0, line.IndexOf(':')).Trim()).GetComponent<UI.Button>();
                button.onClick.persistent.Add((button, line.Substring(line.IndexOf(':') + 1).Trim()));
            }
            return go;
        }

        // An engine property: a bool, a number, or a vector as "x, y" or "x, y, z".
        static void SetValue(object target, string name, string value)
        {
            var p = target.GetType().GetProperty(name);
            var n = p.PropertyType == typeof(Vector2) || p.PropertyType == typeof(Vector3)
                ? value.Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).Append(0f).ToArray() : null;
            p.SetValue(target, p.PropertyType == typeof(Vector2) ? new Vector2(n[0], n[1]) : p.PropertyType == typeof(Vector3) ? new Vector3(n[0], n[1], n[2])
                : Convert.ChangeType(value, p.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
        }

        // A component of the game's, else of the engine's (Button, Image ...), by its class name.
        static Type ComponentType(string name) =>
            EngineHost.GameType(name) ?? typeof(Object).Assembly.GetTypes().First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        internal static Transform NewChild(Transform parent, string name)
        {
            var go = new GameObject(name, true, true, false);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        // Before Awake: null serialized Component/GameObject fields get a child named after the field; arrays and lists become empty.
        internal static void Fill(MonoBehaviour mb)
        {
            var own = mb.GetType();
            if (!s_filling.Add(own)) return;
            try
            {
                for (var t = own; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(f) || f.GetValue(mb) != null || mb.gameObject.prefabValues.ContainsKey(own.Name + "." + f.Name)) continue;
                        var ft = f.FieldType;
                        if (ft.IsArray) f.SetValue(mb, Elements(mb, f.Name, ft.GetElementType()));
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(mb, Activator.CreateInstance(ft));
                        else if (ft == typeof(GameObject)) f.SetValue(mb, Child(mb, f.Name).gameObject);
                        else if (typeof(Component).IsAssignableFrom(ft) && GameObject.CanAdd(ft))
                        {
                            if (s_filling.Contains(ft))
                            {   // a reference back to a component that is being filled: point at the nearest one above
                                for (var up = mb.transform.parent; up != null; up = up.parent)
                                    if (up.gameObject.FindComponent(ft) is Component found) { f.SetValue(mb, found); break; }
                                continue;
                            }
                            var child = Child(mb, f.Name);
                            f.SetValue(mb, child.gameObject.GetComponent(ft));
                        }
                    }
            }
            finally { s_filling.Remove(own); }
            foreach (var value in mb.gameObject.prefabValues.Where(v => v.Key.StartsWith(own.Name + ".")))
            {
                var f = own.GetField(value.Key.Substring(own.Name.Length + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(mb, f.FieldType.IsArray ? Items(mb, value.Value.Split(','), f.FieldType.GetElementType())
                    : typeof(Object).IsAssignableFrom(f.FieldType) ? Items(mb, new[] { value.Value }, f.FieldType).GetValue(0)
                    : Convert.ChangeType(value.Value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        // An array is empty unless the prefab file made a child named after the field: then its children, in order.
        static Array Elements(MonoBehaviour mb, string name, Type type)
        {
            var items = mb.transform.children.FirstOrDefault(c => !c.destroyed && c.name == name)?.children.Where(c => !c.destroyed)
                .Select(c => type == typeof(GameObject) ? (object)c.gameObject : c.gameObject.GetComponent(type)).ToArray() ?? new object[0];
            var array = Array.CreateInstance(type, items.Length);
            for (var i = 0; i < items.Length; i++) array.SetValue(items[i], i);
            return array;
        }

        // The objects (or their components of that type) at those paths under the component.
        static Array Items(MonoBehaviour mb, string[] paths, Type type)
        {
            var array = Array.CreateInstance(type, paths.Length);
            for (var i = 0; i < paths.Length; i++)
            {
                var at = mb.transform.Find(paths[i].Trim());
                array.SetValue(type == typeof(GameObject) ? at.gameObject : (object)at.GetComponent(type), i);
            }
            return array;
        }

        static Transform Child(MonoBehaviour mb, string name) =>
            mb.transform.children.FirstOrDefault(c => !c.destroyed && c.name == name) ?? NewChild(mb.transform, name);
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public byte[] bytes => _bytes;
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        byte[] _encoded;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public int mipmapCount => 1;
        /// <summary>
        /// A new texture on every read, with no pixel data, where Unity hands back one shared
        /// engine texture.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };

        // Reads the size from a PNG header; other data is kept as it is.
        public bool LoadImage(byte[] data)
        {
            // Any non-empty data returns true here, while Unity returns false for data it cannot
            // decode; a JPG, or anything else but a PNG, keeps the old width and height.
            if (data == null || data.Length == 0) return false;
            _encoded = data;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }
        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);
        public void LoadRawTextureData(byte[] data) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        /// <summary>
        /// Gives back the bytes last passed to LoadImage, or none, whatever happened since; Unity
        /// encodes the current pixels, so EncodeToJPG here can return PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() => _encoded ?? new byte[0];
        public byte[] EncodeToJPG(int quality = 75) => _encoded ?? new byte[0];
        public bool Resize(int w, int h) { width = w; height = h; return true; }
        /// <summary>
        /// No pixels are stored here: GetPixel always gives Color.clear, GetPixels an array of
        /// default colors of width times height, and SetPixel, SetPixels and ReadPixels change
        /// nothing, unlike Unity.
        /// </summary>
        public Color GetPixel(int x, int y) => Color.clear;
        public void SetPixel(int x, int y, Color color) { }
        public Color[] GetPixels() => new Color[width * height];
        public void SetPixels(Color[] colors) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D(2, 2);
        public Rect rect { get; private set; } = new Rect(0, 0, 2, 2);
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; } = new Vector2(1, 1);
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture?.name ?? "" };
    }
    public enum SpriteMeshType { FullRect, Tight }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; }
        public bool dynamic => true;
        public Material material { get; set; }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
    }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Shader : Object
    {
        /// <summary>
        /// Never null here; Unity's Shader.Find returns null for a shader name it does not know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
        public int renderQueue { get; set; } = 2000;
        public bool isSupported => true;
    }

    // Material: named values kept, nothing drawn.
    public class Material : Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var kv in source._values) _values[kv.Key] = kv.Value; name = source.name; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        /// <summary>
        /// Every property counts as present here; in Unity that depends on the material's shader.
        /// </summary>
        public bool HasProperty(string name) => true;
        public void SetColor(string name, Color value) => _values[name] = value;
        public Color GetColor(string name) => _values.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => _values[name] = value;
        public float GetFloat(string name) => _values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => _values[name] = value;
        public int GetInt(string name) => _values.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetVector(string name, Vector4 value) => _values[name] = value;
        public Vector4 GetVector(string name) => _values.TryGetValue(name, out var v) && v is Vector4 x ? x : default;
        public void SetTexture(string name, Texture value) => _values[name] = value;
        public Texture GetTexture(string name) => _values.TryGetValue(name, out var v) ? v as Texture : null;
        /// <summary>
        /// Kept under keys of their own, so mainTextureOffset and mainTextureScale never see them,
        /// whereas in Unity setting these for the main texture changes those properties.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) => _values[name + "_ST_offset"] = value;
        public void SetTextureScale(string name, Vector2 value) => _values[name + "_ST_scale"] = value;
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m._values) _values[kv.Key] = kv.Value; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        /// <summary>
        /// Unlike Unity's Mesh.Clear, colors and bounds are left as they were.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        public void RecalculateNormals() { }
        /// <summary>
        /// Does nothing here, so bounds keeps what was assigned; Unity computes it from the
        /// vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> _events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public AnimationEvent[] events { get => _events.ToArray(); set { _events.Clear(); if (value != null) _events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) => _events.Add(evt);
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // A length of exactly 1 counts as the unset default, so the first curve sets the
            // length to its last key's time (keys ending at 0.5 give 0.5) and later curves can
            // only lengthen it.
            if (curve != null && curve.length > 0) length = Math.Max(length == 1f ? 0f : length, curve.keys[curve.length - 1].time);
        }
        public void ClearCurves() { }
        /// <summary>
        /// Does nothing here; Unity poses the object as the clip stands at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    // A curve evaluated by straight lines between its keys.
    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> _keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => _keys.ToArray(); set { _keys.Clear(); if (value != null) _keys.AddRange(value.OrderBy(k => k.time)); } }
        public int length => _keys.Count;
        public Keyframe this[int index] => _keys[index];
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            // A key at a time already in the curve is added beside the old one, where Unity adds
            // nothing and returns -1; the index given is that of the first equal key after
            // sorting.
            _keys.Add(key);
            _keys.Sort((a, b) => a.time.CompareTo(b.time));
            return _keys.IndexOf(key);
        }
        public void RemoveKey(int index) => _keys.RemoveAt(index);
        public float Evaluate(float time)
        {
            // The straight lines ignore the keys' tangents and the wrap modes, unlike Unity's
            // smooth curves; before the first key or after the last the end value is held.
            if (_keys.Count == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            for (int i = 1; i < _keys.Count; i++)
                if (time <= _keys[i].time)
                {
                    var a = _keys[i - 1]; var b = _keys[i];
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return _keys[_keys.Count - 1].value;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        /// <summary>
        /// Linear here, where Unity eases with flat tangents at both ends; for 0 to 1 over times 0
        /// to 1, Evaluate(0.25) gives 0.25 here.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) => Linear(timeStart, valueStart, timeEnd, valueEnd);
    }
}
