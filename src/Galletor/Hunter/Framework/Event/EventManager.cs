using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;

/// <summary>
/// The game's message board: listeners register a handler for an EventKey and every trigger of
/// that key calls them, those of a higher priority first and, within a priority, in the order
/// they registered.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    public enum Priority
    {
        normal,
        low,
    }

    private class Listener
    {
        public Action<object[]> Handler;
        public Priority Priority;
    }

    private readonly Dictionary<EventKey, List<Listener>> mListeners = new Dictionary<EventKey, List<Listener>>();

    /// <summary>
    /// A handler already registered for the key is not added twice.
    /// </summary>
    public void RegisterEvent(EventKey key, Action<object[]> handler, Priority priority = Priority.normal)
    {
        if (handler == null)
        {
            return;
        }
        List<Listener> listeners;
        if (!mListeners.TryGetValue(key, out listeners))
        {
            listeners = new List<Listener>();
            mListeners.Add(key, listeners);
        }
        if (listeners.Exists(listener => listener.Handler == handler))
        {
            return;
        }
        // Inserted after every listener of the same or a higher priority.
        int index = listeners.FindIndex(listener => listener.Priority > priority);
        if (index < 0)
        {
            listeners.Add(new Listener { Handler = handler, Priority = priority });
        }
        else
        {
            listeners.Insert(index, new Listener { Handler = handler, Priority = priority });
        }
    }

    public void RemoveListening(EventKey key, Action<object[]> handler)
    {
        List<Listener> listeners;
        if (mListeners.TryGetValue(key, out listeners))
        {
            listeners.RemoveAll(listener => listener.Handler == handler);
        }
    }

    /// <summary>
    /// Handlers get the arguments as given, or null when there are none. The listeners are read
    /// before the first call, so one that registers or removes others during the trigger changes
    /// only later triggers; a listener removed during the trigger is not called any more. A
    /// handler that throws is logged and the rest still run.
    /// </summary>
    public void TriggerEvent(EventKey key, params object[] args)
    {
        List<Listener> listeners;
        if (!mListeners.TryGetValue(key, out listeners) || listeners.Count == 0)
        {
            return;
        }
        Listener[] calls = listeners.ToArray();
        for (int i = 0; i < calls.Length; i++)
        {
            if (!listeners.Contains(calls[i]))
            {
                continue;
            }
            try
            {
                calls[i].Handler(args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
