// Stand-in for UnityEngine: Object, GameObject, Component, Behaviour, Transform, RectTransform (plain values, no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_nextId;
        string _name = "";
        int _id = ++s_nextId;
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value ?? "";
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => _id;

        // A shallow copy with a fresh identity: the base of Instantiate.
        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o._id = ++s_nextId;
            o.destroyed = false;
            return o;
        }

        public static void Destroy(Object obj) => EngineHost.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineHost.ScheduleDestroy(obj, t);
        public static void DestroyObject(Object obj, float t = 0f) => EngineHost.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored, and the object goes to EngineHost.DestroyNow either
        /// way; Unity refuses to destroy an asset, and logs an error, unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        // Searches the active scene objects, in creation order.
        // In a blank scene an object asked for by type is its root of the type's name, carrying it.
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault()
            ?? (SceneManagement.SceneManager.BlankSceneLoaded && GameObject.CanAdd(type) ? EngineHost.SceneRoot(type.Name).GetComponent(type) : null);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isPlaceholder;      // stands for a prefab or scene object that is not in the repository
        internal Dictionary<string, string> prefabValues = new Dictionary<string, string>();  // "Type.field" -> value, from a .prefab file
        internal bool isAsset;            // a root loaded from Resources: not in the scene
        internal bool suspended;          // being built by Instantiate: no life cycle yet
        internal bool dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false, false) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool placeholder, bool asset)
        {
            this.name = name;
            isPlaceholder = placeholder;
            isAsset = asset;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._go = this;
            components.Add(_transform);
            EngineHost.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => _transform;
        /// <summary>
        /// Any string is accepted as a tag here; Unity rejects, with an error, a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here; Unity only accepts 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy =>
            activeSelfValue && !suspended && !destroyed && (_transform._parent == null ? !isAsset : _transform._parent.gameObject.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        /// <summary>
        /// Every object reports the active scene here; Unity returns the scene the object belongs
        /// to, so an object marked DontDestroyOnLoad, or one in another loaded scene, gives a
        /// different answer.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            ChangeActivity(this, () => activeSelfValue = value);
        }

        // Runs a change that may alter activeInHierarchy under root, then Awake/OnEnable/OnDisable where it did.
        internal static void ChangeActivity(GameObject root, Action change)
        {
            var before = new List<(GameObject go, bool was)>();
            foreach (var go in root.SelfAndDescendants()) before.Add((go, go.activeInHierarchy));
            change();
            foreach (var (go, was) in before)
                if (!go.destroyed && go.activeInHierarchy != was) EngineHost.ActivityChanged(go, !was);
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in _transform.children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        // Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform)) return EnsureRectTransform();
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("Cannot add component of type " + type);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && FindComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
            // No DisallowMultipleComponent check is made, so a second instance of such a type is
            // always added; Unity refuses it with an error.
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (isPlaceholder) Placeholders.Fill(mb);
                EngineHost.RegisterBehaviour(mb);
                if (activeInHierarchy) EngineHost.AwakeAndEnable(mb);
            }
            return c;
        }

        internal RectTransform EnsureRectTransform()
        {
            if (_transform is RectTransform r) return r;
            var rt = new RectTransform { _go = this };
            rt.CopyValuesFrom(_transform);
            var old = _transform;
            rt._parent = old._parent;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch._parent = rt;
            components[components.IndexOf(old)] = rt;
            _transform = rt;
            old.destroyed = true;
            return rt;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        // A placeholder adds what is asked for where none is found; not a component that code adds through its own
        // static Get(GameObject) (EventTriggerListener.Get), which no prefab carries.
        internal static bool CanAdd(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
            && t.GetMethod("Get", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(GameObject) }, null)?.ReturnType != t;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            var c = FindComponent(type);
            // On a placeholder a missing addable component is created on the spot and returned;
            // Unity's GetComponent returns null when no match exists.
            if (c == null && isPlaceholder && CanAdd(type)) c = AddComponent(type);
            return c;
        }
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            foreach (var go in SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var c = ComponentsInChildren(type, includeInactive).FirstOrDefault();
            // A blank prefab has it on a child of its own.
            if (c == null && isPlaceholder && CanAdd(type)) c = Placeholders.NewChild(_transform, type.Name).gameObject.AddComponent(type);
            return c;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => ComponentsInChildren(type, includeInactive).ToArray();

        IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        public T GetComponentInParent<T>() => (T)(object)ComponentsInParent(typeof(T), false).FirstOrDefault();
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)ComponentsInParent(typeof(T), includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => ComponentsInParent(type, false).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => ComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();

        // Messages: every MonoBehaviour on the (active) object that declares the method gets it.
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = _transform; t != null; t = t._parent) any |= t.gameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var go in SelfAndDescendants()) any |= go.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                var m = EngineHost.FindMessageMethod(mb.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                EngineHost.Guard(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }));
            }
            return any;
        }

        // Finds an active object by name, or by path "a/b/c" ("/a/b" from a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                bool fromRoot = name.StartsWith("/");
                var parts = name.Trim('/').Split(new[] { '/' }, 2);
                var starts = fromRoot ? EngineHost.RootObjects.Where(g => g.name == parts[0])
                                      : EngineHost.LiveObjects().Where(g => !g.isAsset && g.name == parts[0]);
                foreach (var s in starts.ToArray())
                {
                    if (!s.activeInHierarchy) continue;
                    var t = parts.Length == 1 ? s.transform : s.transform.FindPath(parts[1], false);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var root in EngineHost.RootObjects)
                foreach (var go in root.SelfAndDescendants())
                    if (go.name == name && go.activeInHierarchy) return go;
            // When no active object has the name and a blank scene is loaded,
            // EngineHost.SceneRoot(name) is returned; Unity's GameObject.Find returns null here.
            return SceneManagement.SceneManager.BlankSceneLoaded ? EngineHost.SceneRoot(name) : null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives an empty array here, and FindWithTag gives null; Unity
        /// throws a UnityException for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go?._transform;
        internal override string GetName() => _go != null ? _go.name : base.GetName();
        internal override void SetName(string value) { if (_go != null) _go.name = value; else base.SetName(value); }
        public string tag { get => _go.tag; set => _go.tag = value; }
        public bool CompareTag(string t) => _go.tag == t;

        public T GetComponent<T>() => _go.GetComponent<T>();
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public Component GetComponent(string type) => _go.GetComponent(type);
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public Component[] GetComponents(Type type) => _go.GetComponents(type);
        public void GetComponents<T>(List<T> results) => _go.GetComponents(results);
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => _go.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => _go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _go.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => _go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => _go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => _go.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _go.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => _go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => _go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => _go.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => _go.SendMessageUpwards(methodName, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.BroadcastMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && _go != null && _go.activeInHierarchy && mb.awoken)
                    EngineHost.SetEnabledState(mb, value);
            }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        internal virtual void CopyValuesFrom(Transform o)
        {
            _localPosition = o._localPosition; _localRotation = o._localRotation; _localScale = o._localScale;
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        /// <summary>
        /// Nothing here ever sets hasChanged, so it stays false unless code writes it; Unity sets
        /// it to true whenever the position, rotation, scale or parent changes.
        /// </summary>
        public bool hasChanged { get; set; }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) _localRotation = _localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) _localRotation = _localRotation * q;
            else rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        // Hierarchy
        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            // A blank prefab has every child it is asked for, as with Find.
            while (index >= children.Count && gameObject.isPlaceholder) Placeholders.NewChild(this, "Child" + children.Count);
            // On a non-placeholder, an index past the end or below zero throws List's
            // ArgumentOutOfRangeException; Unity throws a UnityException for a child out of
            // bounds.
            return children[index];
        }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            for (var a = p; a != null; a = a._parent)
                if (a == this) { Debug.LogError("SetParent would make " + name + " its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            GameObject.ChangeActivity(gameObject, () =>
            {
                _parent?.children.Remove(this);
                _parent = p;
                p?.children.Add(this);
            });
            if (!worldPositionStays) return;
            position = wp; rotation = wr;
            var ps = p == null ? Vector3.one : p.lossyScale;
            _localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }

        public int GetSiblingIndex()
        {
            if (_parent != null) return _parent.children.IndexOf(this);
            return EngineHost.RootObjects.ToList().IndexOf(gameObject);
        }
        public void SetSiblingIndex(int index)
        {
            // A root object's order is left unchanged here, though GetSiblingIndex above reads it;
            // Unity moves root objects within the scene's list of roots.
            if (_parent == null) return;
            var list = _parent.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // Find("a/b/c") among the children (inactive ones too). On a placeholder a missing child is made.
        public Transform Find(string path) => FindPath(path, true);
        public Transform FindChild(string path) => FindPath(path, true);
        internal Transform FindPath(string path, bool mayCreate)
        {
            if (path == null) return null;
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t._parent; if (t == null) return null; continue; }
                var next = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
                if (next == null && mayCreate && t.gameObject.isPlaceholder) next = Placeholders.NewChild(t, part);
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }
        // The anchored position is kept as the local position's x and y.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// The rect comes from sizeDelta and pivot alone: sizeDelta (100, 50) with pivot (0.5, 0.5)
        /// gives x -50, y -25, width 100, height 50. Unity also adds the parent's size times
        /// (anchorMax - anchorMin), so stretched anchors give a different size there.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var max = offsetMax; sizeDelta = max - value; anchoredPosition = value + Vector2.Scale(sizeDelta, pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var min = offsetMin; sizeDelta = value - min; anchoredPosition = min + Vector2.Scale(sizeDelta, pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        /// <summary>
        /// The inset is ignored and the anchors stay where they are; only the size along the edge's
        /// axis changes. Unity also moves the anchors to that parent edge and places the rect inset
        /// from it.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size) =>
            SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        internal override void CopyValuesFrom(Transform o)
        {
            base.CopyValuesFrom(o);
            if (o is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }
    }

    // Instantiate: a deep copy of a hierarchy, references inside it remapped to the copies.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // MemberwiseClone copies fields shallowly, so reference-type fields of a
                // non-GameObject original stay shared with the copy; Unity's Instantiate copies
                // the object's serialized data.
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var copies = new List<Component>();
            var root = CopyTree(srcGo, null, map, copies);
            root.name = srcGo.name + "(Clone)";
            root.suspended = true;
            foreach (var c in copies) Remap(c, map);
            var t = root.transform;
            if (parent != null)
            {
                bool stays = worldStays && pos == null;
                var wp = srcGo.transform.position; var wr = srcGo.transform.rotation;
                t.SetParent(parent, false);
                if (stays) { t.position = wp; t.rotation = wr; }
            }
            if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null) { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; }
            GameObject.ChangeActivity(root, () => root.suspended = false);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, src.isPlaceholder, false)
            { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue, suspended = parent == null, prefabValues = src.prefabValues };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyValuesFrom(src.transform);
            if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = CopyComponent(c);
                copy._go = go;
                go.components.Add(copy);
                map[c] = copy;
                copies.Add(copy);
                if (copy is MonoBehaviour mb) { mb.awoken = mb.started = mb.enableCalled = false; EngineHost.RegisterBehaviour(mb); }
            }
            foreach (var child in src.transform.children.ToArray())
                if (!child.destroyed) CopyTree(child.gameObject, go.transform, map, copies);
            return go;
        }

        // The stand-in's own components are copied whole (their fields are Unity's serialized data); a game
        // component is made anew and gets its serialized fields copied, as Unity's Instantiate does.
        static Component CopyComponent(Component c)
        {
            var type = c.GetType();
            if (type.Assembly == typeof(Object).Assembly) return (Component)c.ShallowCopy();
            var copy = (Component)Activator.CreateInstance(type, true);
            if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
            for (var t = type; t != null && !s_core.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == typeof(Object).Assembly || Placeholders.IsSerialized(f)) f.SetValue(copy, f.GetValue(c));
            return copy;
        }

        static readonly HashSet<Type> s_core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var type = c.GetType(); type != null && !s_core.Contains(type); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v == null) continue;
                    if (v is Object o) { if (map.TryGetValue(o, out var m)) f.SetValue(c, m); }
                    else if (v is Events.UnityEventBase ev)
                    {
                        var copy = (Events.UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                        copy.persistent = ev.persistent.Select(p => (map.TryGetValue(p.from, out var to) ? (Component)to : p.from, p.method)).ToList();
                        f.SetValue(c, copy);
                    }
                    else if (v is Array arr)
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var me)) copy.SetValue(me, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var me) ? me : e);
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}
