// Stand-in for DOTween (DG.Tweening): the static entry point and the hidden component that steps every tween each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent manager;
        static bool hadManager;

        /// <summary>Makes the manager ahead of the first tween; tweens make it themselves when needed.</summary>
        public static void Init()
        {
            _ = Manager;
        }

        /// <summary>Tweens any long value through a getter and a setter (no target: it is never killed for one).</summary>
        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return new TweenerCore<long>(null, getter, setter, endValue, duration, ValueLerps.LerpLong);
        }

        /// <summary>Completes every live tween of this target; gives how many there were.</summary>
        public static int Complete(object targetOrId)
        {
            int n = 0;
            foreach (var t in LiveOf(targetOrId))
            {
                if (t.Completed) continue;
                t.Complete();
                if (t.Completed) n++;
            }
            return n;
        }

        /// <summary>Kills every live tween of this target (completing it first when complete is true); gives how many there were.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in LiveOf(targetOrId))
            {
                if (!t.Active) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }

        /// <summary>The live tweens of this target, as they stand now (none for a null target).</summary>
        static List<Tween> LiveOf(object targetOrId)
        {
            return targetOrId == null ? new List<Tween>() : tweens.FindAll(t => ReferenceEquals(t.target, targetOrId) && t.Active);
        }

        /// <summary>
        /// The hidden "[DOTween]" object, made on first use and kept across scene loads. If it was
        /// destroyed (the world was torn down), the tweens it was stepping go with it.
        /// </summary>
        internal static DOTweenComponent Manager
        {
            get
            {
                if (manager == null)
                {
                    if (hadManager)
                    {
                        foreach (var t in tweens) t.Kill();
                        tweens.Clear();
                    }
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    manager = go.AddComponent<DOTweenComponent>();
                    hadManager = true;
                }
                return manager;
            }
        }

        internal static void Add(Tween tween)
        {
            _ = Manager;
            tweens.Add(tween);
        }

        /// <summary>
        /// Advances every live tween by dt. Tweens made during this step start on the next one. A tween
        /// whose update throws (its setter or a callback) is logged and killed, and the others go on.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                try
                {
                    t.Step(dt);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e);
                    t.Kill();
                }
            }
            tweens.RemoveAll(t => !t.Active);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The manager's MonoBehaviour: each frame it steps the tweens by the frame's game time.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
