/*
 * Opcode 2 heartbeat reply with no body; each one lowers ChatClient's pending count.
 */
using T2PChat;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages {
  [Protocol(2)]
  public class HeartbeatResponse : Message {
  }
}
