// Stand-in for UnityEngine: camera, animation, particles, renderers, audio, physics, lightmaps and scenes; values are kept, nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        /// <summary>
        /// Render does nothing in this stub, unlike Unity, where it renders the camera once into
        /// its target or the screen.
        /// </summary>
        public static Camera current => null;
        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        /// <summary>
        /// The aspect is taken once, from the Screen size when the camera is created, and ignores
        /// rect; Unity works it out from the camera's own pixel size until it is set.
        /// </summary>
        public float aspect { get; set; } = Screen.width / (float)Screen.height;
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }

        // Screen pixels per world unit at a view distance: orthographic, or a pinhole camera of fieldOfView.
        float PixelsPerUnit(float z) => orthographic ? pixelHeight / (2f * orthographicSize)
            : pixelHeight / (2f * Math.Max(Math.Abs(z), 1e-4f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = transform.InverseTransformPoint(position);
            var k = PixelsPerUnit(v.z);
            return new Vector3(pixelWidth * 0.5f + v.x * k, pixelHeight * 0.5f + v.y * k, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var k = PixelsPerUnit(position.z);
            return transform.TransformPoint(new Vector3((position.x - pixelWidth * 0.5f) / k, (position.y - pixelHeight * 0.5f) / k, position.z));
        }
        public Vector3 WorldToViewportPoint(Vector3 position) { var s = WorldToScreenPoint(position); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        public Ray ScreenPointToRay(Vector3 position)
        {
            var p = ScreenToWorldPoint(new Vector3(position.x, position.y, Math.Max(nearClipPlane, 1e-3f)));
            return new Ray(orthographic ? p : transform.position, orthographic ? transform.forward : p - transform.position);
        }
        public void Render() { }
    }

    public sealed class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        public float length => clip != null ? clip.length : 0f;
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    // Legacy animation: a clip "plays" for its length (scaled by speed) unless it loops.
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> _states = new List<AnimationState>();
        AnimationState _playing;
        double _started;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationState this[string name] => _states.FirstOrDefault(s => s.name == name);
        public int GetClipCount() => _states.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            _states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string clipName) => _states.RemoveAll(s => s.name == clipName);
        public void RemoveClip(AnimationClip clip) => _states.RemoveAll(s => s.clip == clip);
        public bool Play() => Play(clip != null ? clip.name : _states.FirstOrDefault()?.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = animation == null ? null : this[animation];
            if (s == null && clip != null && clip.name == animation) { AddClip(clip, animation); s = this[animation]; }
            if (s == null) return false;
            if (_playing != null) _playing.enabled = false;
            _playing = s; s.enabled = true; s.time = 0f; _started = EngineHost.s_time;
            return true;
        }
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
        /// <summary>
        /// Queued play starts the clip at once in this stub. Unity waits for the other clips to
        /// finish before it starts the queued one.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); return this[animation]; }
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) => PlayQueued(animation, queue, mode);
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { }
        public void Stop() { if (_playing != null) _playing.enabled = false; _playing = null; }
        public void Stop(string name) { if (_playing?.name == name) Stop(); }
        public void Rewind() { }
        public void Rewind(string name) { }
        public void Sample() { }
        public bool isPlaying => _playing != null && IsPlaying(_playing.name);
        public bool IsPlaying(string name)
        {
            var s = _playing;
            if (s == null || s.name != name) return false;
            var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
            return (EngineHost.s_time - _started) * Math.Abs(s.speed) < s.length;
        }
        public IEnumerator GetEnumerator() => _states.ToList().GetEnumerator();
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public int fullPathHash => hash;
        public int shortNameHash => hash;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
        public bool IsTag(string tag) => false;
        /// <summary>
        /// IsTag is always false and loop always false here, unlike Unity, which reports the
        /// current state's tag and looping.
        /// </summary>
        public bool loop => false;
    }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    // Parameters are kept; Play remembers the state name.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        int _state;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized => true;
        public int layerCount => 1;
        /// <summary>
        /// The hash is this stub's own, so its values differ from Unity's for the same name. A hash
        /// stored from the real engine won't match.
        /// </summary>
        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var c in name ?? "") h = h * 31 + c; return h; } }
        /// <summary>
        /// A trigger stays set here until ResetTrigger, and GetBool then reads it as true. In
        /// Unity, a transition that uses the trigger consumes it.
        /// </summary>
        public void SetTrigger(string name) => _params[name] = true;
        public void ResetTrigger(string name) => _params.Remove(name);
        public void SetBool(string name, bool value) => _params[name] = value;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => _params[name] = value;
        public int GetInteger(string name) => _params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => _params[name] = value;
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => _state = StringToHash(stateName);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) => _state = stateNameHash;
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = 0f) => Play(stateName, layer, normalizedTime);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = _state, normalizedTime = 1f, length = 1f };
        public void Rebind() { }
        public void Update(float deltaTime) { }
    }

    // A particle system "plays" for its duration after Play (or from its creation), unless it loops.
    public sealed class ParticleSystem : Component
    {
        bool _playing = true;
        double _started = EngineHost.s_time;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        /// <summary>
        /// Setting time is ignored in this stub, unlike Unity, where it moves the playback
        /// position.
        /// </summary>
        public float time { get => (float)(EngineHost.s_time - _started); set { } }
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public int particleCount => 0;
        public bool isPlaying => _playing && (loop || EngineHost.s_time - _started < duration);
        public bool isStopped => !isPlaying;
        public bool isPaused { get; private set; }
        public bool isEmitting => isPlaying;
        IEnumerable<ParticleSystem> All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in All(withChildren)) { p._playing = true; p.isPaused = false; p._started = EngineHost.s_time; } }
        public void Stop(bool withChildren = true) { foreach (var p in All(withChildren)) p._playing = false; }
        public void Pause(bool withChildren = true) { foreach (var p in All(withChildren)) p.isPaused = true; }
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public void Emit(int count) { }
        public bool IsAlive(bool withChildren = true) => All(withChildren).Any(p => p.isPlaying);
    }

    public class Renderer : Component
    {
        Material[] _materials = { new Material { name = "Default-Material" } };
        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; } = true;
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Material sharedMaterial { get => _materials.FirstOrDefault(); set => _materials = new[] { value }; }
        /// <summary>
        /// The getter gives the shared material itself, so changes reach every user of it. In
        /// Unity, reading material makes a copy for this renderer alone.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set => _materials = value ?? new Material[0]; }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
    public sealed class LineRenderer : Renderer
    {
        Vector3[] _points = new Vector3[0];
        public int positionCount { get => _points.Length; set => Array.Resize(ref _points, value); }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) => _points[index] = position;
        public Vector3 GetPosition(int index) => _points[index];
        public void SetPositions(Vector3[] positions) => _points = (Vector3[])positions.Clone();
    }
    public sealed class MeshFilter : Component
    {
        /// <summary>
        /// Reading mesh gives the same Mesh as sharedMesh here. Unity copies the mesh on first
        /// access.
        /// </summary>
        public Mesh mesh { get; set; } = new Mesh();
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }
    public enum TextAlignment { Left, Center, Right }
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    // Play/Stop/Pause keep an isPlaying value; nothing is heard.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true here until Stop or Pause. In Unity it turns false when a clip that
        /// does not loop ends. Any delay argument is ignored.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
        /// <summary>
        /// Always null here. Unity gives the Rigidbody attached to the hit collider.
        /// </summary>
        public Rigidbody rigidbody => null;
    }

    // No physics world: every cast misses.
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool Raycast(Ray ray) => false;
        public static bool Raycast(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers) => false;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => new RaycastHit[0];
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) => new Collider[0];
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
    }
    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D shadowMask { get; set; }
    }
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int index;
        internal string sceneName;
        public string name => sceneName ?? "";
        public int buildIndex => index;
        /// <summary>
        /// The scene always reports that it is loaded and valid, whatever its index or name. In
        /// Unity, a default or unloaded Scene is neither.
        /// </summary>
        public bool isLoaded => true;
        public bool IsValid() => true;
        public string path => "Assets/Scenes/" + name + ".unity";
        public GameObject[] GetRootGameObjects() => EngineHost.RootObjects.ToArray();
        public static bool operator ==(Scene a, Scene b) => a.index == b.index && a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => index;
    }

    // Keeps the scene name; a Single load destroys the roots that are not DontDestroyOnLoad.
    public static class SceneManager
    {
        static Scene s_active = new Scene { index = 0, sceneName = "Main" };
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => 2;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;
        internal static void ResetScene() { s_active = new Scene { index = 0, sceneName = "Main" }; BlankSceneLoaded = false; }

        /// <summary>A scene of the build other than the first is not in the repository: it is blank, and
        /// GameObject.Find makes a root it is asked for as a placeholder, as a blank prefab does its children.</summary>
        internal static bool BlankSceneLoaded;

        public static Scene GetActiveScene() => s_active;
        /// <summary>
        /// The index is ignored, so this always gives the active scene.
        /// </summary>
        public static Scene GetSceneAt(int index) => s_active;
        public static bool SetActiveScene(Scene scene) { var old = s_active; s_active = scene; activeSceneChanged?.Invoke(old, scene); return true; }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(new Scene { index = sceneBuildIndex, sceneName = "Scene" + sceneBuildIndex }, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(new Scene { index = -1, sceneName = sceneName }, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneBuildIndex, mode); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneName, mode); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { sceneUnloaded?.Invoke(new Scene { sceneName = sceneName }); return new AsyncOperation(); }
        /// <summary>
        /// This stub loads at once, inside the call, and the async versions do the same before they
        /// return. Unity finishes LoadScene on the next frame and LoadSceneAsync over later frames.
        /// </summary>
        static void Load(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) BlankSceneLoaded = false;
            if (scene.index != 0) BlankSceneLoaded = true;
            if (mode == LoadSceneMode.Single)
            {
                var old = s_active;
                EngineHost.UnloadScene();
                s_active = scene;
                sceneUnloaded?.Invoke(old);
                activeSceneChanged?.Invoke(old, scene);
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
