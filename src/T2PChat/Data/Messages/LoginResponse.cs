/*
 * Opcode 101 login acknowledgement with no body; ChatClient marks the login and starts heartbeats
 * on it.
 */
using T2PChat;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages {
  [Protocol(101)]
  public class LoginResponse : Message {
  }
}
