// The host's part (a stand-in for the Unity player): starts the game and its server stand-in, steps frames, and runs the commands.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The game running in this process, with the hands that play it: one command a line
    /// (wait, click, type, key, show, quit). Only one runs at a time: the engine is static.
    /// </summary>
    public sealed class CommandRunner : IDisposable
    {
        /// <summary>The length of a frame, in seconds.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>The settings file the game ships, under its Resources folder.</summary>
        public const string SettingsFile = "Configs/UpgradeConfig.json";

        int mExceptionsSeen;
        readonly Stopwatch mClock = Stopwatch.StartNew();
        double mNextFrameAt;

        /// <summary>
        /// Frames keep to real time (a frame takes at least 1/30 s), as on a device: replies from the
        /// server then arrive after as much game time as they really take. Off: frames run at once.
        /// </summary>
        public bool RealTime { get; set; } = true;

        CommandRunner() { }

        /// <summary>The game-server stand-in running in this process (its Requests, ChatUsers).</summary>
        public GameServer.Server Server { get; private set; }

        /// <summary>The scene object that carries the game's start class, M6Main (or the tester's scene).</summary>
        public GameObject Main { get; private set; }

        /// <summary>What the last command printed ("" when nothing).</summary>
        public string LastOutput { get; private set; } = "";

        /// <summary>True after quit or Application.Quit: the Player's loop ends.</summary>
        public bool Quit => mQuit || EngineHost.QuitRequested;
        bool mQuit;

        /// <summary>
        /// The whole host set-up: reads the ports from the settings in resourcesRoot (default: Resources
        /// beside the built game), starts the game-server stand-in on them, sets the portrait screen, makes
        /// the scene object with M6Main and runs the first frame. persistentDataPath, when given, is where
        /// PlayerPrefs live (a test's own folder); serverDataFolder is the stand-in's acts/ and data/.
        /// tester starts the HTTP message tester's scene instead of M6Main's.
        /// </summary>
        public static CommandRunner Start(string resourcesRoot = null, string persistentDataPath = null, string serverDataFolder = null, bool tester = false)
        {
            EngineHost.Reset();
            resourcesRoot = Path.GetFullPath(resourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"));
            EngineHost.ResourcesRoot = resourcesRoot;
            if (persistentDataPath != null) EngineHost.PersistentDataPath = persistentDataPath;
            var (httpPort, chatPort) = ReadPorts(Path.Combine(resourcesRoot, SettingsFile));

            var runner = new CommandRunner();
            runner.Server = GameServer.Server.Start(httpPort, chatPort, serverDataFolder);
            try
            {
                Screen.SetResolution(640, 960, false);
                Screen.orientation = ScreenOrientation.Portrait;
                if (tester)
                {
                    // The tester's scene: its UI and controller on one object.
                    runner.Main = EngineHost.NewPlaceholder("HttpMessageTesting");
                    runner.Main.AddComponent<HttpMessageTestingUI>();
                    runner.Main.AddComponent<HttpMessageTestingController>();
                }
                else
                {
                    runner.Main = EngineHost.NewPlaceholder("M6Main");
                    runner.Main.AddComponent<Galletor.Hunter.M6Main>();
                }
                runner.Frame();
            }
            catch
            {
                runner.Server.Stop();
                throw;
            }
            return runner;
        }

        /// <summary>The HTTP port (of HTTPROOT) and the chat port (CHATPORT) that the settings file names.</summary>
        public static (int http, int chat) ReadPorts(string settingsPath)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(settingsPath));
            var root = doc.RootElement;
            int http = new Uri(root.GetProperty("HTTPROOT").GetString()).Port;
            var chat = root.GetProperty("CHATPORT");
            return (http, chat.ValueKind == JsonValueKind.Number ? chat.GetInt32() : int.Parse(chat.GetString(), CultureInfo.InvariantCulture));
        }

        /// <summary>Runs one command line and returns what it printed (also kept in LastOutput).</summary>
        public string Run(string line)
        {
            var output = new StringBuilder();
            line = (line ?? "").Trim();
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                int space = line.IndexOf(' ');
                string verb = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                bool quitBefore = EngineHost.QuitRequested;
                if (Quit && verb != "show") output.Append("the game has quit");
                else
                {
                    switch (verb)
                    {
                        case "wait": Wait(rest, output); break;
                        case "click": Click(rest, output); break;
                        case "type": Type(rest, output); break;
                        case "key": Key(rest, output); break;
                        case "show": Show(rest, output); break;
                        case "quit": mQuit = true; break;
                        default: output.Append("unknown command: " + verb + " (wait, click, type, key, show, quit)"); break;
                    }
                }
                ReportExceptions(output);
                if (!quitBefore && EngineHost.QuitRequested) output.Append(output.Length > 0 ? "\n" : "").Append("the game quit (Application.Quit)");
            }
            LastOutput = output.ToString();
            return LastOutput;
        }

        /// <summary>Runs frames until seconds of game time have passed (or the game quits).</summary>
        public void Wait(float seconds)
        {
            double start = Time.time, startUnscaled = Time.unscaledTime;
            while (!EngineHost.QuitRequested && Time.time - start < seconds - 1e-4)
            {
                // Game time stands still while timeScale is 0: then real frames count instead.
                if (Time.timeScale <= 0f && Time.unscaledTime - startUnscaled >= seconds - 1e-4) break;
                Frame();
            }
        }

        /// <summary>Runs one frame of 1/30 s, at real-time pace when RealTime is on.</summary>
        public void Frame()
        {
            if (RealTime)
            {
                double now = mClock.Elapsed.TotalSeconds;
                if (mNextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(mNextFrameAt - now));
                else if (now - mNextFrameAt > FrameTime) mNextFrameAt = now; // idle (reading input): no catching up
                mNextFrameAt += FrameTime;
            }
            EngineHost.Step(FrameTime);
        }

        /// <summary>Stops the game-server stand-in, saves PlayerPrefs as quitting does, and resets the engine.</summary>
        public void Stop()
        {
            if (Server == null) return;
            try { PlayerPrefs.Save(); }
            finally
            {
                Server.Stop();
                Server = null;
                EngineHost.Reset();
            }
        }

        public void Dispose() => Stop();

        void Wait(string arg, StringBuilder output)
        {
            if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) || s < 0f)
            {
                output.Append("wait needs seconds, e.g. wait 1.5");
                return;
            }
            Wait(s);
        }

        void Key(string name, StringBuilder output)
        {
            if (!Enum.TryParse<KeyCode>(name, true, out var key) || int.TryParse(name, out _))
            {
                output.Append("unknown key: " + name);
                return;
            }
            EngineHost.PressKey(key);
            Frame(); // down this frame
            Frame(); // up the next
        }

        void Show(string path, StringBuilder output)
        {
            GameObject root = null;
            if (path.Length > 0 && (root = SceneView.Find(path, out var problem)) == null)
            {
                output.Append(problem);
                return;
            }
            output.Append(SceneView.Show(root));
        }

        // A pointer click as the event system delivers it: down, up and click, each to the nearest object
        // from the target up that has a handler for it, on every enabled handler of that object.
        void Click(string path, StringBuilder output)
        {
            var target = SceneView.Find(path, out var problem);
            if (target == null) { output.Append(problem); return; }
            string full = SceneView.PathOf(target);
            if (!Reachable(target, out var why)) { output.Append("click not delivered to " + full + ": " + why); return; }

            var data = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left, clickCount = 1, eligibleForClick = true,
                clickTime = Time.unscaledTime, pointerEnter = target, rawPointerPress = target
            };
            var pressed = Deliver<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            data.pointerPress = pressed ?? target;
            var released = Deliver<IPointerUpHandler>(pressed ?? target, h => h.OnPointerUp(data));
            var clicked = Deliver<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            // Button.onClick (when interactable) and EventTrigger entries are called by their own
            // pointer handlers in the engine stand-in, so they are not called again here.
            output.Append(pressed == null && released == null && clicked == null
                ? "clicked " + full + ": nothing there takes a click"
                : "clicked " + (clicked != null ? SceneView.PathOf(clicked) : full));
            Frame();
        }

        // The event system is enabled and no CanvasGroup above blocks the pointer.
        static bool Reachable(GameObject target, out string why)
        {
            why = null;
            if (EventSystem.current == null && UnityEngine.Object.FindObjectsOfType<EventSystem>().Length > 0)
            {
                why = "input is locked (the EventSystem is disabled)";
                return false;
            }
            for (var t = target.transform; t != null; t = t.parent)
            {
                var g = t.gameObject.GetComponents<CanvasGroup>().FirstOrDefault(x => x.enabled);
                if (g == null) continue;
                if (!g.blocksRaycasts) { why = "the CanvasGroup on " + SceneView.PathOf(t.gameObject) + " does not block raycasts"; return false; }
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        // Calls every enabled T of the nearest object from go up that has one; returns that object.
        static GameObject Deliver<T>(GameObject go, Action<T> call) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<Component>()
                    .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) Guard(() => call(h));
                return t.gameObject;
            }
            return null;
        }

        // An exception from the game's handler is logged and kept, as the engine does; the command goes on.
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                EngineHost.Exceptions.Add(e);
                Debug.LogException(e);
            }
        }

        // type PATH TEXT: PATH in double quotes when it holds spaces; TEXT is the rest of the line.
        void Type(string rest, StringBuilder output)
        {
            string path, text;
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) { output.Append("type: the quoted path has no end"); return; }
                path = rest.Substring(1, end - 1);
                text = rest.Substring(end + 1);
            }
            else
            {
                int space = rest.IndexOf(' ');
                path = space < 0 ? rest : rest.Substring(0, space);
                text = space < 0 ? "" : rest.Substring(space);
            }
            text = text.StartsWith(" ") ? text.Substring(1) : text;

            var target = SceneView.Find(path, out var problem);
            if (target == null) { output.Append(problem); return; }
            string full = SceneView.PathOf(target);
            var field = target.GetComponents<InputField>().FirstOrDefault();
            if (field == null) { output.Append("no InputField on " + full); return; }
            if (!field.isActiveAndEnabled || !field.IsInteractable() || field.readOnly || !Reachable(target, out _))
            {
                output.Append("the InputField " + full + " takes no typing");
                return;
            }
            Guard(() =>
            {
                field.ActivateInputField();
                field.text = text;          // onValueChanged, as typed
                field.DeactivateInputField(); // onEndEdit, as leaving the field
            });
            output.Append("typed into " + full);
            Frame();
        }

        // The game's exceptions during this command, one line each (the log has the stacks).
        void ReportExceptions(StringBuilder output)
        {
            var list = EngineHost.Exceptions;
            if (mExceptionsSeen > list.Count) mExceptionsSeen = 0;
            foreach (var e in list.Skip(mExceptionsSeen))
            {
                if (output.Length > 0) output.Append('\n');
                output.Append("! exception in the game: " + e.GetType().Name + ": " + e.Message.Split('\n')[0]);
            }
            mExceptionsSeen = list.Count;
        }
    }
}
