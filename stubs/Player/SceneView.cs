// The host's part (a stand-in for the Unity player): the scene as paths, finding an object by its path, and the printed screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The scene's objects by full path: their names joined by '/' from the root.</summary>
    public static class SceneView
    {
        /// <summary>One object of the scene, its full path and its depth under its root.</summary>
        public sealed class Node
        {
            public GameObject Object;
            public string Path;
            public int Depth;
        }

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Add(t.name);
            names.Reverse();
            return string.Join("/", names);
        }

        /// <summary>Every live object, inactive ones too: roots in creation order, children in sibling order.</summary>
        public static List<Node> All()
        {
            var list = new List<Node>();
            foreach (var root in EngineHost.RootObjects) Walk(root.transform, root.name, 0, list, false);
            return list;
        }

        static void Walk(Transform t, string path, int depth, List<Node> list, bool activeOnly)
        {
            if (activeOnly && !t.gameObject.activeSelf) return;
            list.Add(new Node { Object = t.gameObject, Path = path, Depth = depth });
            // childCount first: GetChild past the end would make a child on a blank prefab.
            for (int i = 0, n = t.childCount; i < n && i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                if (c != null) Walk(c, path + "/" + c.name, depth + 1, list, activeOnly);
            }
        }

        /// <summary>The full path ends with path on a '/' boundary; a path starting with '/' must be the whole path.</summary>
        public static bool Matches(string fullPath, string path) =>
            path.StartsWith("/") ? fullPath == path.Substring(1) : fullPath == path || fullPath.EndsWith("/" + path);

        /// <summary>
        /// The one active object whose full path ends with path, or null and the problem with the candidates.
        /// A trailing "#N" picks the Nth (from 1) of several active matches, in the order show prints them.
        /// </summary>
        public static GameObject Find(string path, out string problem)
        {
            problem = null;
            path = (path ?? "").Trim();
            int pick = 0;
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out pick))
                path = path.Substring(0, hash);
            path = path.TrimEnd('/');
            if (path.Length == 0) { problem = "no path given"; return null; }

            var all = All();
            var hits = all.Where(n => Matches(n.Path, path)).ToList();
            var active = hits.Where(n => n.Object.activeInHierarchy).ToList();
            if (pick > 0 && pick <= active.Count) return active[pick - 1].Object;
            if (pick == 0 && active.Count == 1) return active[0].Object;

            var sb = new StringBuilder();
            if (active.Count > 1)
            {
                sb.Append("ambiguous: " + path + " is " + active.Count + " active objects (add #N to pick one):");
                for (int i = 0; i < active.Count; i++) sb.Append("\n  #" + (i + 1) + " " + active[i].Path);
            }
            else
            {
                sb.Append(active.Count == 1 ? "no #" + pick + ": " + path + " is one active object: " + active[0].Path
                    : hits.Count > 0 ? "not active: " + path : "not found: " + path);
                foreach (var n in hits.Where(n => !n.Object.activeInHierarchy).Take(20)) sb.Append("\n  (inactive) " + n.Path);
                var last = path.Split('/').Last(p => p.Length > 0);
                var named = all.Where(n => n.Object.activeInHierarchy && Matches(n.Path, last) && !hits.Contains(n)).ToList();
                if (named.Count == 0)
                    named = all.Where(n => n.Object.activeInHierarchy &&
                        n.Object.name.IndexOf(last, System.StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                if (named.Count > 0) sb.Append("\n  candidates:");
                foreach (var n in named.Take(20)) sb.Append("\n  " + n.Path);
                if (named.Count > 20) sb.Append("\n  ... " + (named.Count - 20) + " more");
            }
            problem = sb.ToString();
            return null;
        }

        /// <summary>The active objects under root (all roots when null), one a line, indented by depth.</summary>
        public static string Show(GameObject root)
        {
            var list = new List<Node>();
            if (root != null) Walk(root.transform, PathOf(root), 0, list, true);
            else foreach (var r in EngineHost.RootObjects) Walk(r.transform, r.name, 0, list, true);
            var sb = new StringBuilder();
            foreach (var n in list)
            {
                if (sb.Length > 0) sb.Append('\n');
                sb.Append(new string(' ', 2 * n.Depth)).Append(n.Object.name).Append(Describe(n.Object));
            }
            return sb.ToString();
        }

        // What the screen shows of an object: its texts, sprites, values and buttons.
        static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            foreach (var c in go.GetComponents<Component>())
            {
                string d = c switch
                {
                    InputField f => "InputField " + Quote(f.text),
                    Text t => "Text " + Quote(t.text),
                    Image i => "Image " + (i.overrideSprite != null ? i.overrideSprite.name : "-"),
                    RawImage r => "RawImage " + (r.texture != null ? r.texture.name : "-") + (r.uvRect == new Rect(0, 0, 1, 1) ? "" : string.Format(CultureInfo.InvariantCulture, " uv {0:0.###},{1:0.###}", r.uvRect.x, r.uvRect.y)),
                    Toggle t => "Toggle " + (t.isOn ? "on" : "off") + (t.IsInteractable() ? "" : " not interactable"),
                    Slider s => "Slider " + s.value.ToString("0.###", CultureInfo.InvariantCulture),
                    Button b => b.IsInteractable() ? "Button" : "Button not interactable",
                    _ => null
                };
                if (d == null) continue;
                if (c is Behaviour bh && !bh.enabled) d += " disabled";
                sb.Append("  [").Append(d).Append(']');
            }
            return sb.ToString();
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
    }
}
