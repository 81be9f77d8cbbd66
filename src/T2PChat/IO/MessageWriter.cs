/*
 * A BinaryWriter whose strings go out as a 4-byte UTF-8 byte count and then the bytes, in place of
 * BinaryWriter's 7-bit length prefix.
 */
using System.IO;
using System.Text;

namespace T2PChat.IO {
  public class MessageWriter : BinaryWriter {
    #region Constructors

    public MessageWriter(Stream stream) : base(stream) {}
    #endregion
    #region Public Methods

    public override void Write(string value)
    {
        var bytes = Encoding.UTF8.GetBytes(value);
        // The prefix counts bytes, not characters; "é" writes a length of 2.
        base.Write(bytes.Length);
        base.Write(bytes);
    }
    #endregion
  }
}
