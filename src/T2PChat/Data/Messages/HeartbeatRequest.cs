/*
 * Opcode 1 heartbeat with an empty body; ChatClient counts these until they are answered.
 */
using T2PChat;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages {
  [Protocol(1)]
  public class HeartbeatRequest : Message {
  }
}
