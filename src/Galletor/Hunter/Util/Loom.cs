using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// Runs work off the main thread, and brings what must touch the game back to the main thread
    /// on its next frame.
    /// </summary>
    public class Loom : MonoBehaviour
    {
        private static Loom mInstance;
        private static readonly List<Action> mQueue = new List<Action>();

        /// <summary>
        /// The first call must come from the main thread: it makes the object that empties the
        /// queue.
        /// </summary>
        public static void RunAsync(Action action)
        {
            if (mInstance == null)
            {
                GameObject host = new GameObject("Loom");
                DontDestroyOnLoad(host);
                mInstance = host.AddComponent<Loom>();
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An exception may not end the worker; it is reported on the main thread.
                    QueueOnMainThread(() => Debug.LogError(e.ToString()));
                }
            });
        }

        public static void QueueOnMainThread(Action action)
        {
            lock (mQueue)
            {
                mQueue.Add(action);
            }
        }

        private void Update()
        {
            Action[] running;
            lock (mQueue)
            {
                if (mQueue.Count == 0)
                {
                    return;
                }
                running = mQueue.ToArray();
                mQueue.Clear();
            }
            for (int i = 0; i < running.Length; i++)
            {
                running[i]();
            }
        }
    }
}
