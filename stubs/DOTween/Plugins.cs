// Stand-in for DOTween (DG.Tweening): how each kind of value moves between its start and end.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    /// <summary>Unclamped linear steps between a start and an end value, for an eased fraction t.</summary>
    internal static class ValueLerps
    {
        internal static float LerpFloat(float a, float b, float t) => a + (b - a) * t;

        internal static long LerpLong(long a, long b, float t) => a + (long)Math.Round((b - a) * (double)t);

        internal static Vector2 LerpVector2(Vector2 a, Vector2 b, float t) =>
            new Vector2(LerpFloat(a.x, b.x, t), LerpFloat(a.y, b.y, t));

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t) =>
            new Vector3(LerpFloat(a.x, b.x, t), LerpFloat(a.y, b.y, t), LerpFloat(a.z, b.z, t));

        internal static Color LerpColor(Color a, Color b, float t) =>
            new Color(LerpFloat(a.r, b.r, t), LerpFloat(a.g, b.g, t), LerpFloat(a.b, b.b, t), LerpFloat(a.a, b.a, t));

        /// <summary>Types the end text in: its first characters replace the start text's, one by one.</summary>
        internal static string LerpText(string from, string to, float t)
        {
            int n = Math.Clamp((int)Math.Round(to.Length * (double)t), 0, to.Length);
            return n < from.Length ? to.Substring(0, n) + from.Substring(n) : to.Substring(0, n);
        }
    }
}
