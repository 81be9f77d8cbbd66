/*
 * Round-trips chat packets through MessageWriter and MessageReader over in-memory streams. It
 * checks that Packet.Read, fed by PacketHeader.Read and MessageFactory, turns a framed packet into
 * the right message type, and that an unknown opcode is skipped without losing the framing of the
 * next packet. It also checks that requests serialize in wire order, that bad string lengths
 * throw, and that MessageProcessor dispatches by exact type. WritePacket and ChannelMessageBody
 * build frames byte by byte, so the reader is tested against bytes the tests control. Each test
 * rewinds the stream to position 0 before reading, because writing leaves it at the end.
 */
using System.IO;
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;
using T2PChat.IO;
using Xunit;

namespace Hunter.Tests
{
    public class ChatProtocolTests
    {
        static void WritePacket(MessageWriter writer, ushort opCode, byte[] body)
        {
            // The length prefix counts the body plus the two-byte opcode written after it, the
            // same BodySize + 2 rule the request test uses; a 5-byte body gives a prefix of 7.
            writer.Write(body.Length + 2);
            writer.Write(opCode);
            writer.Write(body);
        }

        static byte[] ChannelMessageBody(ChatMessageType type, string fromId, string fromName, string to, string content)
        {
            var ms = new MemoryStream();
            var writer = new MessageWriter(ms);
            // Fields are written in the order the response reads them: the type as an int, then
            // sender id, sender name, recipient and content as strings.
            writer.Write((int)type);
            writer.Write(fromId);
            writer.Write(fromName);
            writer.Write(to);
            writer.Write(content);
            return ms.ToArray();
        }

        [Fact]
        public void WrittenMessageIsReadBackAsTheSameTypeWithTheSameFields()
        {
            var ms = new MemoryStream();
            // Non-ASCII text and a zero-length recipient check that neither kind of string is lost
            // in the round trip.
            WritePacket(new MessageWriter(ms), 112, ChannelMessageBody(ChatMessageType.Recruit, "u7", "名字", "", "héllo 世界"));
            ms.Position = 0;

            var reader = new MessageReader(ms);
            var packet = Packet.Read(PacketHeader.Read(reader), reader, new MessageFactory());

            var message = Assert.IsType<ChannelMessageResponse>(packet.Message);
            Assert.Equal(ChatMessageType.Recruit, message.MessageType);
            Assert.Equal("u7", message.FromUserId);
            Assert.Equal("名字", message.FromUserName);
            Assert.Equal("", message.ToUserName);
            Assert.Equal("héllo 世界", message.Content);
            // TotalSize equal to the stream length shows that one read consumed header and body
            // together.
            Assert.Equal(ms.Length, packet.TotalSize);
        }

        [Fact]
        public void UnknownOpcodeGivesNullAndTheNextPacketStillReads()
        {
            var ms = new MemoryStream();
            var writer = new MessageWriter(ms);
            // The unknown packet's five body bytes must be skipped by its length prefix; otherwise
            // the second header read would start inside them and the error packet would not
            // decode.
            WritePacket(writer, 9999, new byte[] { 1, 2, 3, 4, 5 });
            WritePacket(writer, 5, new byte[] { (byte)ChatErrorCode.LoginDuplicated });
            ms.Position = 0;

            var reader = new MessageReader(ms);
            var factory = new MessageFactory();
            // The factory returns null for an opcode it does not know, which is why Packet.Read
            // yields a null Message instead of throwing.
            Assert.Null(factory.Create(9999));
            Assert.Null(Packet.Read(PacketHeader.Read(reader), reader, factory).Message);
            var error = Assert.IsType<ChatErrorResponse>(Packet.Read(PacketHeader.Read(reader), reader, factory).Message);
            Assert.Equal(ChatErrorCode.LoginDuplicated, error.Code);
        }

        [Fact]
        public void RequestIsWrittenWithItsOpcodeAndFieldsInWireOrder()
        {
            var request = new ChannelMessageRequest { ChannelName = "world", Content = "hi", MessageType = ChatMessageType.FormTeam };
            var ms = new MemoryStream();
            // BodySize is set by hand to the serialized request plus two opcode bytes; the first
            // assertion below confirms it equals the stream length minus PacketHeader.HeaderSize.
            new Packet { Header = new PacketHeader { BodySize = request.Serialize().Length + 2 }, Message = request }
                .Write(new MessageWriter(ms));
            ms.Position = 0;

            var reader = new MessageReader(ms);
            Assert.Equal((int)ms.Length - PacketHeader.HeaderSize, reader.ReadInt32());
            Assert.Equal((ushort)110, reader.ReadUInt16());
            // After the opcode 110 come the request's fields in wire order: type as int, channel
            // name, content.
            Assert.Equal((int)ChatMessageType.FormTeam, reader.ReadInt32());
            Assert.Equal("world", reader.ReadString());
            Assert.Equal("hi", reader.ReadString());
        }

        [Fact]
        public void StringLengthPastTheEndOrNegativeIsRejected()
        {
            var ms = new MemoryStream();
            var writer = new MessageWriter(ms);
            // A length of -1 must be rejected as InvalidDataException before any bytes are read.
            writer.Write(-1);
            Assert.Throws<InvalidDataException>(() => new MessageReader(new MemoryStream(ms.ToArray())).ReadString());

            // SetLength(0) truncates the shared stream and moves its position back to zero, so the
            // second case is written from the start.
            ms.SetLength(0);
            // The prefix claims 10 bytes but only 2 follow, so the read runs off the end and
            // throws EndOfStreamException instead of returning a short string.
            writer.Write(10);
            writer.Write(new byte[] { 65, 66 });
            Assert.Throws<EndOfStreamException>(() => new MessageReader(new MemoryStream(ms.ToArray())).ReadString());
        }

        [Fact]
        public void ProcessorCallsTheHandlersOfTheExactTypeUntilRemoved()
        {
            var processor = new MessageProcessor();
            int calls = 0;
            // The handler is held in a variable because RemoveListener needs the same delegate
            // that was added.
            MessageHandler<LoginResponse> handler = m => calls++;
            processor.AddListener(handler);
            processor.Process(new LoginResponse());
            // A HeartbeatResponse must not reach a LoginResponse handler, and the LoginResponse
            // after removal is ignored, so calls ends at exactly 1.
            processor.Process(new HeartbeatResponse());
            processor.RemoveListener(handler);
            processor.Process(new LoginResponse());
            Assert.Equal(1, calls);
        }
    }
}
