/*
 * A BinaryReader whose strings are a 4-byte signed byte count followed by that many UTF-8 bytes,
 * matching MessageWriter.
 */
using System.IO;
using System.Text;

namespace T2PChat.IO {
  public class MessageReader : BinaryReader {
    #region Constructors

    public MessageReader(Stream stream) : base(stream) {}
    #endregion
    #region Public Methods

    public override string ReadString()
    {
        int length = ReadInt32();
        if (length < 0)
        {
            throw new InvalidDataException("Invalid string length.");
        }
        var stream = BaseStream;
        // On a seekable stream, a length past the remaining bytes fails before reading; 3 bytes
        // left with a length of 10 throws EndOfStreamException.
        if (stream.CanSeek && length > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
        var bytes = ReadBytes(length);
        return Encoding.UTF8.GetString(bytes);
    }
    #endregion
  }
}
