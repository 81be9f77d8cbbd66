/*
 * Dispatches received messages to handlers registered for their exact runtime type. Handlers are
 * kept as delegates in per-type lists and called in registration order.
 */
using System;
using System.Collections.Generic;
using T2PChat.Data.Messages;

namespace T2PChat {
  public class MessageProcessor {
    #region Public Methods

    /// <summary>
    /// A null handler is ignored; adding the same handler twice makes it run twice per message.
    /// </summary>
    public void AddListener<T>(MessageHandler<T> handler) where T : Message {
      if (handler == null) {
        return;
      }

      var handlers = this.getHandlers(typeof(T));
      handlers.Add(handler);
    }

    public void Process(Message message) {
      if (message == null) {
        return;
      }

      var type = message.GetType();
      // Lookup uses the exact runtime type, so a handler registered for a base class never sees
      // subclass messages.
      var handlers = this.getHandlers(type);
      foreach (var handler in handlers) {
        handler.DynamicInvoke(message);
      }
    }

    public void RemoveListener<T>(MessageHandler<T> handler) where T : Message {
      if (handler == null) {
        return;
      }

      var handlers = this.getHandlers(typeof(T));
      // Remove drops only the first matching entry.
      handlers.Remove(handler);
    }
    #endregion
    #region Private Methods

    /// <summary>
    /// An unseen type gets an empty list stored on first lookup, so Process for a type with no
    /// listeners still leaves an entry behind.
    /// </summary>
    private List<Delegate> getHandlers(Type type) {
      List<Delegate> handlers;
      if (this.mMessageHandlers.TryGetValue(type, out handlers)) {
        return handlers;
      }

      handlers = new List<Delegate>();
      this.mMessageHandlers.Add(type, handlers);
      return handlers;
    }
    #endregion
    #region Private, Read-Only Fields

    private readonly Dictionary<Type, List<Delegate>> mMessageHandlers = new Dictionary<Type, List<Delegate>>();
    #endregion
  }
}
