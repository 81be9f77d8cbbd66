// Stand-in for DOTween (DG.Tweening): a tween, its settings and controls, stepped frame by frame.
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>The eases src names, plus OutQuad, which is what a tween uses when none is set.</summary>
    public enum Ease { Linear, InOutSine, OutQuad }

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// A running animation: it starts playing when made, waits its delay, reads its start value,
    /// plays its loops (time-reversed on every second loop for Yoyo) and then completes: OnComplete
    /// fires once and, unless SetAutoKill(false), the tween is killed. A killed tween does nothing more.
    /// </summary>
    public abstract class Tween
    {
        const double Epsilon = 1e-6;

        internal object target;
        internal readonly float duration;
        internal float delay;
        internal int loops = 1;                 // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool autoKill = true;
        internal TweenCallback onComplete, onUpdate;

        bool active = true, playing = true, started, completed;
        double delayDone, position;             // position: time into the current loop
        int loopsDone;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal bool Active => active;
        internal bool Completed => completed;

        /// <summary>Reads the start value; called once, when the delay is over.</summary>
        internal abstract void Startup();

        /// <summary>Sets the value for the eased fraction (0 is the start value, 1 the end value).</summary>
        internal abstract void Apply(float easedFraction);

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal void Step(double dt)
        {
            if (!active || !playing || completed) return;
            if (TargetGone) { Kill(); return; }
            if (delayDone < delay)
            {
                delayDone += dt;
                if (delayDone < delay) return;
                dt = delayDone - delay;
                delayDone = delay;
            }
            if (!started) { started = true; Startup(); }
            if (duration <= 0f) { Finish(); return; }
            position += dt;
            while (position >= duration - Epsilon)
            {
                if (loops >= 0 && loopsDone + 1 >= loops) { Finish(); return; }
                loopsDone++;
                position = Math.Max(0.0, position - duration);
            }
            Apply(Eased((float)(position / duration)));
            onUpdate?.Invoke();
        }

        void Finish()
        {
            if (!started) { started = true; Startup(); }
            if (loops > 0) loopsDone = loops - 1;
            position = duration;
            Apply(Eased(1f));
            completed = true;
            onUpdate?.Invoke();
            onComplete?.Invoke();
            if (autoKill) Kill();
        }

        float Eased(float fraction)
        {
            if (loopType == LoopType.Yoyo && loopsDone % 2 == 1) fraction = 1f - fraction;
            return easeCurve != null ? easeCurve.Evaluate(fraction) : EaseManager.Evaluate(ease, fraction);
        }

        /// <summary>True while the tween is alive, not paused and not complete (its delay counts as playing).</summary>
        public bool IsPlaying() => active && playing && !completed;

        /// <summary>Jumps to the end value and fires OnComplete; does nothing on a tween that loops forever.</summary>
        public void Complete()
        {
            if (!active || completed || loops < 0) return;
            delayDone = delay;
            Finish();
        }

        /// <summary>Stops the tween for good, leaving the value where it is (or at its end when complete is true).</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            active = false;
        }

        /// <summary>For "yield return" in a coroutine: goes on once the tween is complete or killed.</summary>
        public YieldInstruction WaitForCompletion()
        {
            return DOTween.Manager.StartCoroutine(WaitUntilDone());
        }

        IEnumerator WaitUntilDone()
        {
            while (active && !completed) yield return null;
        }

        internal void SetPlaying(bool value) { if (active) playing = value; }
    }

    /// <summary>A tween that changes one value from where it is to an end value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration) { }
    }

    /// <summary>The settings and controls src chains on a tween; each gives the tween back.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        /// <summary>
        /// The curve is read over 0..1. A missing or keyless curve (a serialized field that only the
        /// absent prefab would have filled) leaves the tween linear.
        /// </summary>
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            if (curve != null && curve.length > 0) t.easeCurve = curve;
            else { t.easeCurve = null; t.ease = Ease.Linear; }
            return t;
        }

        /// <summary>What DOTween.Kill and DOTween.Complete find the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween
        {
            t.autoKill = autoKill;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.SetPlaying(false);
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.SetPlaying(true);
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tweener over any value: reads the start with the getter, writes with the setter.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        T startValue;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Startup() => startValue = getter();

        internal override void Apply(float easedFraction) => setter(lerp(startValue, endValue, easedFraction));
    }
}

namespace DG.Tweening.Core.Easing
{
    /// <summary>The ease formulas: a fraction of the tween's time (0..1) to a fraction of its change.</summary>
    internal static class EaseManager
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(float)(Math.Cos(Math.PI * t) - 1.0) / 2f;
                default: return 1f - (1f - t) * (1f - t);   // OutQuad
            }
        }
    }
}
