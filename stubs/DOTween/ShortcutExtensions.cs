// Stand-in for DOTween (DG.Tweening): the DO... shortcuts src starts on engine objects; each tweens one engine value.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using static DG.Tweening.Plugins.ValueLerps;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, LerpVector3);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, LerpVector3);
        }

        /// <summary>
        /// Turns localEulerAngles.z from the angle it has when the tween starts to the given angle,
        /// through every degree in between (-3735 from 0 is ten turns and more), x and y kept.
        /// </summary>
        public static Tweener DOLocalEulerAnglesFromSelfAngle(this Transform target, float endAngle, float duration)
        {
            return Make(target, () => target.localEulerAngles.z, z =>
            {
                var e = target.localEulerAngles;
                target.localEulerAngles = new Vector3(e.x, e.y, z);
            }, endAngle, duration, LerpFloat);
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, LerpVector2);
        }

        /// <summary>Only y moves; x stays whatever it is at each frame.</summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Make(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, LerpFloat);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, LerpVector3);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, LerpVector2);
        }

        // UI

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Make(target, () => target.color, c => target.color = c, endValue, duration, LerpColor);
        }

        /// <summary>Only the alpha moves; the colour's r, g, b stay whatever they are at each frame.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a =>
            {
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, LerpFloat);
        }

        /// <summary>Types the text in: the first characters of the end text replace the start text's, one by one.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return Make(target, () => target.text ?? string.Empty, s => target.text = s, endValue ?? string.Empty, duration, LerpText);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.value, v => target.value = snapping ? (float)Math.Round(v) : v,
                endValue, duration, LerpFloat);
        }

        // Material

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a =>
            {
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, LerpFloat);
        }

        // Any target

        /// <summary>Kills the tweens started on this component (completing them first when complete is true).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // Helpers

        static Tweener Make<T>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            return new TweenerCore<T>(target, getter, setter, endValue, duration, lerp);
        }
    }
}
