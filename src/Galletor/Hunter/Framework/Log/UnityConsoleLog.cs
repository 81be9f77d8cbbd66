using UnityEngine;

namespace Galletor.Framework.Log
{
    /// <summary>
    /// Writes MLogger's lines to the engine's console, each at its own level.
    /// </summary>
    public static class UnityConsoleLog
    {
        public static void Log(string text, Object context)
        {
            Debug.Log(text, context);
        }

        public static void LogWarning(string text, Object context)
        {
            Debug.LogWarning(text, context);
        }

        public static void LogError(string text, Object context)
        {
            Debug.LogError(text, context);
        }
    }
}
