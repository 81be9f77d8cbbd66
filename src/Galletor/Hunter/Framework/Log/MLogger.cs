using UnityEngine;

namespace Galletor.Framework.Log
{
    /// <summary>
    /// The game's log. Every line carries the player's uid once it is known, so the lines of one
    /// player can be picked out of a device log; the lines go to the console through
    /// UnityConsoleLog.
    /// </summary>
    public static class MLogger
    {
        private static string mUid = string.Empty;

        /// <summary>
        /// Set after the game login; lines written before it carry no uid.
        /// </summary>
        public static void SetUid(string uid)
        {
            mUid = uid ?? string.Empty;
        }

        public static void Log(object message, Object context = null)
        {
            UnityConsoleLog.Log(format(message), context);
        }

        public static void LogWarning(object message, Object context = null)
        {
            UnityConsoleLog.LogWarning(format(message), context);
        }

        public static void LogError(object message, Object context = null)
        {
            UnityConsoleLog.LogError(format(message), context);
        }

        private static string format(object message)
        {
            string text = message == null ? "null" : message.ToString();
            if (string.IsNullOrEmpty(mUid))
            {
                return text;
            }
            return "[" + mUid + "] " + text;
        }
    }
}
