/*
 * Marks a message class with its 16-bit opcode; it applies only to classes and is not inherited,
 * so each message type declares its own.
 */
using System;

namespace T2PChat.Data.Protocols {
  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  public class ProtocolAttribute : Attribute {
    #region Constructors

    public ProtocolAttribute(ushort opCode) {
      this.OpCode = opCode;
    }
    #endregion
    #region Public Properties

    public ushort OpCode { get; private set; }
    #endregion
  }
}
