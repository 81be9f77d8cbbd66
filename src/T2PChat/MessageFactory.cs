/*
 * Maps opcodes to message types found by reflection over the executing assembly, and creates empty
 * instances for Packet.Read to fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;
using UnityEngine;

namespace T2PChat {
  public class MessageFactory {
    #region Constructors

    public MessageFactory() {
      var messageType = typeof(Message);
      var attributeType = typeof(ProtocolAttribute);
      // Keeps only non-abstract Message subclasses with exactly one ProtocolAttribute; others are
      // never registered, so their opcodes read as unknown.
      var types = Assembly.GetExecutingAssembly()
                          .GetTypes()
                          .Select(type => new {
                                                type, attributes = type.GetCustomAttributes(attributeType, false)
                                              })
                          .Where(a => !a.type.IsAbstract && messageType.IsAssignableFrom(a.type) &&
                                   a.attributes.Length == 1)
                          .Select(a => new { OpCode = ((ProtocolAttribute)a.attributes[0]).OpCode, a.type });
      foreach (var type in types) {
        // Two types sharing an opcode make Add throw, which fails the constructor and therefore
        // ChatClient.Initialize.
        this.mMessageTypes.Add(type.OpCode, type.type);
      }
    }

    #endregion

    #region Public Methods

    public Message Create(ushort opCode) {
      Type type;
      if (!this.mMessageTypes.TryGetValue(opCode, out type)) {
        // An unknown opcode logs a warning and returns null; Packet.Read then skips deserializing.
        Debug.LogWarning(string.Format("Can't create message (unknown opcode={0})", opCode));
        return null;
      }

      // Activator.CreateInstance needs a public parameterless constructor on the message type.
      var message = (Message)Activator.CreateInstance(type);
      return message;
    }
    #endregion

    #region Private, Read-Only Fields

    private readonly Dictionary<ushort, Type> mMessageTypes = new Dictionary<ushort, Type>();
    #endregion
  }
}
