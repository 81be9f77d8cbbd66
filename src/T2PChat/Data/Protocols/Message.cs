/*
 * Defines the wire framing and the base class for chat messages. A packet is a 4-byte body length,
 * a 2-byte opcode, then the serialized message bytes. Packet.Read expects the header to be read
 * already, and asks MessageFactory for an empty message matching the opcode, which then fills
 * itself from the body. Message takes its opcode from its ProtocolAttribute, caches it per type in
 * a static dictionary, and converts to and from bytes through the OnSerialize and OnDeserialize
 * overrides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;
using T2PChat.IO;


namespace T2PChat.Data.Protocols {
  public struct Packet
  {
    public int TotalSize { get { return PacketHeader.HeaderSize + this.Header.BodySize; } }
    /// <summary>
    /// BodySize is written as stored, not computed, so the caller must set it to 2 plus the
    /// serialized length; a 10-byte message gives BodySize 12 and TotalSize 16.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      writer.Write(this.Header.BodySize);
      writer.Write(this.Message.OpCode);
      writer.Write(this.Message.Serialize());
    }
    
    public static Packet Read(PacketHeader header, BinaryReader reader, MessageFactory factory)
    {
      // The body must at least hold the 2-byte opcode.
      if (header.BodySize < 2)
      {
        throw new InvalidDataException("Invalid packet body size.");
      }
      var opCode = reader.ReadUInt16();
      // The body length excludes the opcode; BodySize 12 leaves 10 body bytes.
      var body = ReadBody(reader, header.BodySize - 2);
      var message = factory.Create(opCode);
      // For an unknown opcode the message is null, but the body is still consumed, so the stream
      // stays aligned on the next packet.
      if (message != null)
      {
        message.Deserialize(body);
      }
      var packet = new Packet { Header = header, Message = message };
      return packet;
    }

    /// <summary>
    /// Reads in chunks of at most 4096 bytes and stops early at end of stream, so the result can be
    /// shorter than count; a count of 0 returns an empty array.
    /// </summary>
    private static byte[] ReadBody(BinaryReader reader, int count)
    {
      using (var body = new MemoryStream())
      {
        var buffer = new byte[Math.Min(count, 4096)];
        while (count > 0)
        {
          var read = reader.Read(buffer, 0, Math.Min(count, buffer.Length));
          if (read == 0)
          {
            break;
          }
          body.Write(buffer, 0, read);
          count -= read;
        }
        return body.ToArray();
      }
    }
    public PacketHeader Header;
    
    public Message Message;
  }
  
  public struct PacketHeader
  {
    public const int HeaderSize = 4;
    
    public int BodySize;

    /// <summary>
    /// Reads the 4-byte little-endian body length that BinaryReader.ReadInt32 produces.
    /// </summary>
    public static PacketHeader Read(BinaryReader reader)
    {
      var header = new PacketHeader { BodySize = reader.ReadInt32() };
      return header;
    }
    
    public void Write(BinaryWriter writer)
    {
      writer.Write(this.BodySize);
    }
  }
}

namespace T2PChat.Data.Messages {
    public abstract class Message {
    #region Constructors

    protected Message() {}
    #endregion
    #region Public Properties

    /// <summary>
    /// Throws unless the concrete type carries exactly one ProtocolAttribute; attributes are not
    /// inherited, so every subclass needs its own.
    /// </summary>
    public ushort OpCode {
      get {
        ushort opCode;
        var type = this.GetType();
        if (mOpCodeCache.TryGetValue(type, out opCode)) {
          return opCode;
        }

        var attributes = type.GetCustomAttributes(typeof(ProtocolAttribute), false);
        if (attributes.Length != 1) {
          throw new Exception("Invalid message");
        }

        var protocolAttribute = (ProtocolAttribute)attributes[0];
        mOpCodeCache.Add(type, protocolAttribute.OpCode);
        return protocolAttribute.OpCode;
      }
    }
    #endregion
    #region Public Methods

    /// <summary>
    /// Bytes left over after OnDeserialize are ignored.
    /// </summary>
    public void Deserialize(byte[] bytes) {
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            MessageReader reader = new MessageReader(ms);
            this.OnDeserialize(reader);
        }
    }

    public byte[] Serialize() {
        using (var ms = new MemoryStream())
        {
            var writer = new MessageWriter(ms);
            this.OnSerialize(writer);

            var bytes = ms.ToArray();
            return bytes;
        }

    }
    #endregion
    #region Protected Methods

    /// <summary>
    /// Both hooks do nothing by default, which gives messages with an empty body.
    /// </summary>
    protected virtual void OnDeserialize(MessageReader reader) {}

    protected virtual void OnSerialize(MessageWriter writer) {}
    #endregion
    #region Private Static, Read-Only Fields

    private static readonly Dictionary<Type, ushort> mOpCodeCache = new Dictionary<Type, ushort>();
    #endregion
  }
}
