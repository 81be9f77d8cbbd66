// Plain stand-in for the game's server: T2PChat's wire format (little-endian).
using System;
using System.IO;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// A packet is a 4-byte body size (counting the 2-byte opcode), the opcode, then the body.
    /// Strings are a 4-byte UTF-8 byte count, then the bytes.
    /// </summary>
    public static class Wire
    {
        public const ushort Heartbeat = 1;
        public const ushort HeartbeatAck = 2;
        public const ushort ChatError = 5;
        public const ushort Login = 100;
        public const ushort LoginAck = 101;
        public const ushort JoinChannel = 107;
        public const ushort JoinChannelSucceed = 108;
        public const ushort ChannelMessage = 110;
        public const ushort Whisper = 111;
        public const ushort ChannelMessageOut = 112;
        public const ushort WhisperOut = 113;

        /// <summary>ChatErrorCode.LoginDuplicated.</summary>
        public const byte LoginDuplicated = 1;

        /// <summary>A whole packet: size, opcode, body.</summary>
        public static byte[] Packet(ushort opCode, byte[] body)
        {
            body = body ?? new byte[0];
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                writer.Write(body.Length + 2);
                writer.Write(opCode);
                writer.Write(body);
                writer.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads one packet; false at the end of the stream. Throws on a size below 2.
        /// </summary>
        public static bool ReadPacket(Stream stream, out ushort opCode, out byte[] body)
        {
            opCode = 0;
            body = null;
            byte[] head = readExactly(stream, 4);
            if (head == null)
            {
                return false;
            }
            int size = BitConverter.ToInt32(head, 0);
            if (size < 2 || size > 1 << 20)
            {
                throw new InvalidDataException("bad packet size " + size);
            }
            byte[] rest = readExactly(stream, size);
            if (rest == null)
            {
                return false;
            }
            opCode = BitConverter.ToUInt16(rest, 0);
            body = new byte[size - 2];
            Array.Copy(rest, 2, body, 0, body.Length);
            return true;
        }

        private static byte[] readExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0)
                {
                    return null;
                }
                done += read;
            }
            return buffer;
        }
    }

    /// <summary>Reads a packet body.</summary>
    public sealed class WireReader
    {
        private readonly BinaryReader mReader;

        public WireReader(byte[] body)
        {
            mReader = new BinaryReader(new MemoryStream(body ?? new byte[0]));
        }

        public int ReadInt()
        {
            return mReader.ReadInt32();
        }

        public byte ReadByte()
        {
            return mReader.ReadByte();
        }

        public string ReadString()
        {
            int length = mReader.ReadInt32();
            if (length < 0 || length > mReader.BaseStream.Length - mReader.BaseStream.Position)
            {
                throw new InvalidDataException("bad string length " + length);
            }
            return Encoding.UTF8.GetString(mReader.ReadBytes(length));
        }
    }

    /// <summary>Writes a packet body.</summary>
    public sealed class WireWriter
    {
        private readonly MemoryStream mStream = new MemoryStream();
        private readonly BinaryWriter mWriter;

        public WireWriter()
        {
            mWriter = new BinaryWriter(mStream);
        }

        public WireWriter Int(int value)
        {
            mWriter.Write(value);
            return this;
        }

        public WireWriter Byte(byte value)
        {
            mWriter.Write(value);
            return this;
        }

        public WireWriter String(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            mWriter.Write(bytes.Length);
            mWriter.Write(bytes);
            return this;
        }

        public byte[] ToArray()
        {
            mWriter.Flush();
            return mStream.ToArray();
        }
    }
}
