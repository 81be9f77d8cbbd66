// Stand-in for UnityEngine: MonoBehaviour life cycle, coroutines, Invoke, Time, and the frame loop the host steps (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMessageMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return routine == null ? null : EngineHost.StartRoutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopRoutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => EngineHost.StopRoutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => EngineHost.StopRoutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => EngineHost.StopRoutines(this, c => true);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.s_invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineHost.s_invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking() => EngineHost.s_invokes.Any(i => i.owner == this);
        public bool IsInvoking(string methodName) => EngineHost.s_invokes.Any(i => i.owner == this && i.method == methodName);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// In this stub nothing handles this yield specially. ReadyInFrame's default case resumes it on
    /// the next frame, and Step never calls FixedUpdate. Unity instead runs a FixedUpdate pass and
    /// resumes these waits after it.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        /// <summary>
        /// The deadline is read from the unscaled time that Step advances, so it passes only as
        /// frames are stepped. In Unity this wait follows the real clock.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = EngineHost.s_unscaledTime + time; }
        public override bool keepWaiting => EngineHost.s_unscaledTime < until;
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An operation here counts as finished from the moment it is made unless code sets isDone
        /// to false. A Unity async load starts unfinished and completes over later frames.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub. Unity reports values in between, and a
        /// scene load held by allowSceneActivation stops at 0.9.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int readyFrame;
        internal double resumeAt;
        internal bool done;

        internal bool ReadyInFrame()
        {
            if (Time.frameCount < readyFrame) return false;
            switch (waitFor)
            {
                case null: return true;
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return EngineHost.s_time >= resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case IEnumerator custom: return !custom.MoveNext();
                default: return true;
            }
        }

        // Runs the coroutine until its next yield.
        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineHost.Report(e); done = true; break; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitFor = y;
                readyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) resumeAt = EngineHost.s_time + w.seconds;
                if (y is WaitForEndOfFrame) readyFrame = Time.frameCount;
                return;
            }
            done = true;
        }
    }

    public static class Time
    {
        public static float time => (float)EngineHost.s_time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime => (float)EngineHost.s_unscaledTime;
        /// <summary>
        /// Here this is the stepped unscaled time and does not move between Step calls. In Unity it
        /// is wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)EngineHost.s_unscaledTime;
        public static float timeSinceLevelLoad => (float)(EngineHost.s_time - EngineHost.s_levelLoadTime);
        /// <summary>
        /// This stub returns the raw deltaTime, while Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Equal to time in this stub. In Unity fixedTime moves in whole fixedDeltaTime steps, so
        /// it can trail time by up to one step.
        /// </summary>
        public static float fixedTime => time;
        /// <summary>
        /// Only stored here: Step never clamps deltaTime to this value. Unity caps deltaTime at
        /// maximumDeltaTime, so a 1-second Step gives 1 here but about 0.333 in Unity.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; internal set; }
        // Scales deltaTime, time and WaitForSeconds; unscaled values are not affected.
        public static float timeScale { get; set; } = 1f;
    }

    // The host's door to the engine: the frame loop, the scene's roots, keys, and the asset folder.
    public static class EngineHost
    {
        internal static double s_time, s_unscaledTime, s_levelLoadTime;
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double due)> s_pendingDestroy = new List<(Object, double)>();
        internal static readonly List<WWW> s_requests = new List<WWW>();
        static string s_resourcesRoot, s_persistentDataPath;

        internal sealed class InvokeEntry { internal MonoBehaviour owner; internal string method; internal double due; internal float rate; }

        /// <summary>Folder that holds the game's Resources; default: "Resources" beside the running assembly.</summary>
        public static string ResourcesRoot
        {
            get => s_resourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set { s_resourcesRoot = value; Resources.ClearCache(); }
        }

        /// <summary>Application.persistentDataPath (PlayerPrefs live there); default: a folder under the user's local app data or temp.</summary>
        public static string PersistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    var baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(baseDir)) baseDir = Path.GetTempPath();
                    s_persistentDataPath = Path.Combine(baseDir, "Hunter", "persistent");
                }
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; PlayerPrefs.Reload(); }
        }

        /// <summary>Set by Application.Quit; the host ends its loop when it sees it.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Exceptions thrown by game code that the engine called (they are also logged, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The live root GameObjects of the scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> RootObjects =>
            s_objects.Where(g => !g.destroyed && !g.isAsset && g._transform._parent == null).ToList();

        /// <summary>A root scene object that stands for one placed in the game's first scene: blank-prefab rules apply.</summary>
        public static GameObject NewPlaceholder(string name) => new GameObject(name, true, true, false);

        /// <summary>A root of a blank scene (one not in the repository): the placeholder of that name, made when
        /// missing with the game's MonoBehaviour of the same name on it, as a scene's root carries its own.</summary>
        public static GameObject SceneRoot(string name)
        {
            var root = RootObjects.FirstOrDefault(g => g.isPlaceholder && g.name == name);
            if (root != null) return root;
            root = NewPlaceholder(name);
            if (GameType(name) is Type own) root.AddComponent(own);
            return root;
        }

        /// <summary>The game's MonoBehaviour of that class name, when exactly one has it.</summary>
        public static Type GameType(string name)
        {
            var found = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(EngineHost).Assembly)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && GameObject.CanAdd(t)).ToArray();
            return found.Length == 1 ? found[0] : null;
        }

        /// <summary>The key is down this frame (the next Step) and held, and up the frame after.</summary>
        public static void PressKey(KeyCode key) => Input.Queue(key);

        /// <summary>Runs one frame: Time, input, web replies, Start, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            s_unscaledTime += deltaTime;
            s_time += Time.deltaTime;
            Input.NextFrame();
            foreach (var w in s_requests.ToArray()) if (w.TryFinish()) s_requests.Remove(w);

            foreach (var b in s_behaviours.ToArray())
                if (Runs(b) && !b.started) { b.started = true; CallStart(b); }
            foreach (var b in s_behaviours.ToArray())
                if (Runs(b) && b.started) Call(b, "Update");
            foreach (var i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i) || s_time < i.due) continue;
                if (i.rate >= 0f) i.due += Math.Max(i.rate, 1e-4f); else s_invokes.Remove(i);
                if (i.owner.destroyed) { s_invokes.Remove(i); continue; }
                Call(i.owner, i.method);
            }
            RunCoroutines(c => c.ReadyInFrame());
            foreach (var b in s_behaviours.ToArray())
                if (Runs(b) && b.started) Call(b, "LateUpdate");
            RunCoroutines(c => c.waitFor is WaitForEndOfFrame && c.readyFrame <= Time.frameCount);
            ProcessDestroys();
        }

        /// <summary>Destroys every object, forgets coroutines, invokes and assets, and zeroes time (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in RootObjects) DestroyNow(go);
            foreach (var go in s_objects.ToArray()) DestroyNow(go);
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_pendingDestroy.Clear(); s_requests.Clear();
            Exceptions.Clear();
            Resources.ClearCache();
            s_time = s_unscaledTime = s_levelLoadTime = 0;
            Time.frameCount = 0; Time.deltaTime = Time.unscaledDeltaTime = 0f; Time.timeScale = 1f;
            Input.Clear();
            QuitRequested = false;
            SceneManagement.SceneManager.ResetScene();
            EventSystems.EventSystem.current = null;
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (ready(c)) c.Advance();
            }
            s_coroutines.RemoveAll(c => c.done);
        }

        internal static IEnumerable<GameObject> LiveObjects() => s_objects.Where(g => !g.destroyed).ToArray();
        internal static void Register(GameObject go) => s_objects.Add(go);
        internal static void RegisterBehaviour(MonoBehaviour mb) => s_behaviours.Add(mb);

        // Life cycle
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The parameterless method of that name that the class or a base class declares, any access.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(AnyInstance).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.ContainsGenericParameters);
            return s_methods[(type, name)] = m;
        }
        internal static MethodInfo FindMessageMethod(Type type, string name, object value)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var x in t.GetMethods(AnyInstance))
                {
                    if (x.Name != name || x.ContainsGenericParameters) continue;
                    var ps = x.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                        return x;
                }
            return null;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(b, null));
            return result;
        }
        static void CallStart(MonoBehaviour b)
        {
            if (Call(b, "Start") is IEnumerator routine) StartRoutine(b, routine, "Start");
        }
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
        }
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy) { mb.enableCalled = true; Call(mb, "OnEnable"); }
        }
        internal static void SetEnabledState(MonoBehaviour mb, bool on)
        {
            if (on && !mb.enableCalled) { mb.enableCalled = true; Call(mb, "OnEnable"); }
            else if (!on && mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
        }
        internal static void ActivityChanged(GameObject go, bool active)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                if (active) AwakeAndEnable(mb);
                else
                {
                    if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                    StopRoutines(mb, c => true);
                }
            }
        }

        // Coroutines
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            s_coroutines.Add(c);
            c.Advance();
            return c;
        }
        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_coroutines) if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (FindMethod(owner.GetType(), method) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, due = s_time + time, rate = rate });
        }

        // Destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            s_pendingDestroy.Add((obj, s_time + t));
        }
        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_pendingDestroy.Where(p => p.due <= s_time).ToList();
                if (due.Count == 0) return;
                s_pendingDestroy.RemoveAll(p => p.due <= s_time);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead."); break;
                case Component c: DestroyComponent(c); break;
                default: obj.destroyed = true; break;
            }
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                StopRoutines(mb, x => true);
                s_invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
            c.gameObject?.components.Remove(c);
            c.destroyed = true;
        }
        static void DestroyGameObject(GameObject go)
        {
            var all = go.SelfAndDescendants().ToList();
            foreach (var g in all)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
                    StopRoutines(mb, x => true);
                    s_invokes.RemoveAll(i => i.owner == mb);
                }
            foreach (var g in all)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            go.transform._parent?.children.Remove(go.transform);
            go.transform._parent = null;
            foreach (var g in all)
            {
                foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) s_behaviours.Remove(mb); }
                g.destroyed = true;
                s_objects.Remove(g);
            }
        }

        // Scene change: every root not kept by DontDestroyOnLoad goes at the end of the frame.
        internal static void UnloadScene()
        {
            foreach (var go in RootObjects) if (!go.dontDestroyOnLoad) ScheduleDestroy(go, 0f);
            s_levelLoadTime = s_time;
        }
    }
}
