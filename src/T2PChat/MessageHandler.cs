/*
 * Callback type that takes one message whose type derives from Message.
 */
using T2PChat.Data.Messages;

namespace T2PChat {
  public delegate void MessageHandler<T>(T message) where T : Message;
}
