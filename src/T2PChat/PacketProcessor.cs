/*
 * Keeps one TCP connection to a chat server and frames messages over it. Connect opens it with a
 * timeout, and Send wraps a message in a header and writes it at once. Update, which must be
 * called regularly, appends the bytes that are waiting to mReceived. processReceived then builds
 * each complete packet's message through the MessageFactory and passes it to the MessageProcessor.
 * Any socket error simply drops the connection, which callers see through IsConnected.
 */
using System;
using System.IO;
using System.Net.Sockets;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat {
  /// <summary>
  /// The socket side of the chat client. Update reads what has arrived, cuts it into packets and hands
  /// each message to the processor; a packet that is not complete yet waits for the next Update.
  /// </summary>
  public class PacketProcessor {
    #region Constructors

    public PacketProcessor(MessageFactory messageFactory, MessageProcessor messageProcessor) {
      this.mMessageFactory = messageFactory;
      this.mMessageProcessor = messageProcessor;
    }
    #endregion
    #region Public, Read-Only Properties

    public bool IsConnected {
      get {
        return this.mClient != null && this.mClient.Connected;
      }
    }
    #endregion
    #region Public Methods

    public bool Connect(string host, int port) {
      // Closes any previous connection first, so one processor never holds two clients.
      this.Disconnect();
      var client = new TcpClient();
      try {
        // Waits at most ConnectTimeout ms; on timeout the half-open client is closed and false is
        // returned. A failed connection makes Wait throw, which is handled below.
        if (!client.ConnectAsync(host, port).Wait(ConnectTimeout)) {
          client.Close();
          return false;
        }
      } catch (Exception) {
        client.Close();
        return false;
      }

      this.mClient = client;
      // Drops bytes left over from an earlier connection so they are not joined to the new stream.
      this.mReceived.SetLength(0);
      return true;
    }

    public void Disconnect() {
      if (this.mClient != null) {
        this.mClient.Close();
        this.mClient = null;
      }
    }

    public void Send(Message message) {
      if (!this.IsConnected) {
        return;
      }

      var packet = new Packet {
        Header = new PacketHeader { BodySize = message.Serialize().Length + 2 },
        Message = message
      };
      try {
        using (var ms = new MemoryStream()) {
          packet.Write(new BinaryWriter(ms));
          // GetBuffer can be longer than what was written, so only ms.Length bytes are sent.
          this.mClient.GetStream().Write(ms.GetBuffer(), 0, (int)ms.Length);
        }
      } catch (Exception) {
        // A failed write drops the connection; the message is lost and not sent again.
        this.Disconnect();
      }
    }

    public void Update() {
      if (!this.IsConnected) {
        return;
      }

      try {
        var stream = this.mClient.GetStream();
        var buffer = new byte[4096];
        // Reads only what has already arrived, so Update does not wait on the socket.
        while (stream.DataAvailable) {
          var read = stream.Read(buffer, 0, buffer.Length);
          if (read == 0) {
            break;
          }
          // Appends after the leftover part of an incomplete packet.
          this.mReceived.Seek(0, SeekOrigin.End);
          this.mReceived.Write(buffer, 0, read);
        }
      } catch (Exception) {
        this.Disconnect();
        return;
      }

      // Runs even when nothing new arrived.
      this.processReceived();
    }
    #endregion
    #region Private Methods

    private void processReceived() {
      var data = this.mReceived.ToArray();
      var offset = 0;
      using (var reader = new BinaryReader(new MemoryStream(data))) {
        // Stops once fewer bytes than one header remain.
        while (data.Length - offset >= PacketHeader.HeaderSize) {
          reader.BaseStream.Position = offset;
          var header = PacketHeader.Read(reader);
          // A body that has not fully arrived stops the loop. For example, with BodySize 10 but
          // only 6 body bytes present, the packet waits for the next Update.
          if (data.Length - offset < PacketHeader.HeaderSize + header.BodySize) {
            break;
          }
          var packet = Packet.Read(header, reader, this.mMessageFactory);
          // Advances past the packet just read, so the next pass starts at the following header.
          offset += packet.TotalSize;
          this.mMessageProcessor.Process(packet.Message);
        }
      }

      // Keeps only the unread tail, moved to the start: of 30 bytes where 20 formed one packet,
      // the last 10 remain.
      this.mReceived.SetLength(0);
      this.mReceived.Write(data, offset, data.Length - offset);
    }
    #endregion
    #region Private Fields

    /// <summary>
    /// Milliseconds, as Task.Wait takes them.
    /// </summary>
    private const int ConnectTimeout = 3000;
    private TcpClient mClient;
    private readonly MessageFactory mMessageFactory;
    private readonly MessageProcessor mMessageProcessor;
    /// <summary>
    /// Received bytes that are not yet part of a complete packet, kept between Update calls.
    /// </summary>
    private readonly MemoryStream mReceived = new MemoryStream();
    #endregion
  }
}
