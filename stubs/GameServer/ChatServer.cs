// Plain stand-in for the game's server: a small chat server for T2PChat's protocol.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Logs users in (100 -> 101), answers heartbeats (1 -> 2), joins channels (107 -> 108),
    /// relays channel messages (110) as 112 to every user in the channel, sender included, and
    /// whispers (111) to the named user as 113. A second login with the same user id sends
    /// ChatError (5, LoginDuplicated) to the older connection, which then gets nothing more.
    /// Other opcodes are read and ignored. The HTTP part posts the game server's own messages.
    /// </summary>
    internal sealed class ChatServer
    {
        private sealed class Session
        {
            public TcpClient Client;
            public Stream Stream;
            public string UserId;
            public string Nickname;
            public readonly HashSet<string> Channels = new HashSet<string>();
            public readonly object WriteLock = new object();
        }

        private readonly int mPort;
        private TcpListener mListener;
        private readonly List<Session> mSessions = new List<Session>();
        private readonly object mLock = new object();
        private volatile bool mRunning;

        public ChatServer(int port)
        {
            mPort = port;
        }

        public IList<string> Users
        {
            get
            {
                lock (mLock)
                {
                    return mSessions.Where(s => s.UserId != null).Select(s => s.UserId).ToList();
                }
            }
        }

        public void Start()
        {
            mListener = new TcpListener(IPAddress.Loopback, mPort);
            mListener.Start();
            mRunning = true;
            Task.Run(acceptLoop);
        }

        public void Stop()
        {
            mRunning = false;
            try
            {
                if (mListener != null)
                {
                    mListener.Stop();
                }
            }
            catch (Exception)
            {
            }
            List<Session> sessions;
            lock (mLock)
            {
                sessions = mSessions.ToList();
                mSessions.Clear();
            }
            foreach (Session session in sessions)
            {
                close(session);
            }
        }

        private async Task acceptLoop()
        {
            while (mRunning)
            {
                TcpClient client;
                try
                {
                    client = await mListener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                Session session = new Session { Client = client, Stream = client.GetStream() };
                lock (mLock)
                {
                    mSessions.Add(session);
                }
                _ = Task.Run(() => readLoop(session));
            }
        }

        private void readLoop(Session session)
        {
            try
            {
                ushort opCode;
                byte[] body;
                while (mRunning && Wire.ReadPacket(session.Stream, out opCode, out body))
                {
                    handle(session, opCode, new WireReader(body));
                }
            }
            catch (Exception e)
            {
                if (mRunning && !(e is IOException) && !(e is ObjectDisposedException))
                {
                    Server.WriteLog("chat: " + e.Message);
                }
            }
            lock (mLock)
            {
                mSessions.Remove(session);
            }
            close(session);
            if (session.UserId != null)
            {
                Server.WriteLog("chat: " + session.UserId + " left");
            }
        }

        private void handle(Session session, ushort opCode, WireReader reader)
        {
            switch (opCode)
            {
                case Wire.Heartbeat:
                    send(session, Wire.HeartbeatAck, null);
                    break;
                case Wire.Login:
                    login(session, reader.ReadString(), reader.ReadString(), reader.ReadString());
                    break;
                case Wire.JoinChannel:
                    {
                        string channel = reader.ReadString();
                        lock (mLock)
                        {
                            session.Channels.Add(channel);
                        }
                        send(session, Wire.JoinChannelSucceed, new WireWriter().String(channel).ToArray());
                        break;
                    }
                case Wire.ChannelMessage:
                    {
                        int type = reader.ReadInt();
                        string channel = reader.ReadString();
                        string content = reader.ReadString();
                        relay(channel, type, session.UserId, session.Nickname, content);
                        break;
                    }
                case Wire.Whisper:
                    {
                        int type = reader.ReadInt();
                        string toUserId = reader.ReadString();
                        string content = reader.ReadString();
                        Session target;
                        lock (mLock)
                        {
                            target = mSessions.FirstOrDefault(s => s.UserId == toUserId);
                        }
                        if (target != null)
                        {
                            send(target, Wire.WhisperOut, new WireWriter().Int(type).String(session.UserId).String(session.Nickname)
                                .String(target.Nickname).String(content).ToArray());
                        }
                        break;
                    }
            }
        }

        /// <summary>A message of the game server's own (sender "php") to every user in the channel.</summary>
        public void Post(string channel, int type, string content)
        {
            relay(channel, type, "php", string.Empty, content);
        }

        private void relay(string channel, int type, string fromId, string fromName, string content)
        {
            byte[] body = new WireWriter().Int(type).String(fromId).String(fromName)
                .String(channel).String(content).ToArray();
            List<Session> members;
            lock (mLock)
            {
                members = mSessions.Where(s => s.UserId != null && s.Channels.Contains(channel)).ToList();
            }
            foreach (Session member in members)
            {
                send(member, Wire.ChannelMessageOut, body);
            }
        }

        private void login(Session session, string serverKey, string userId, string nickname)
        {
            List<Session> older;
            lock (mLock)
            {
                older = mSessions.Where(s => s != session && s.UserId == userId).ToList();
                foreach (Session old in older)
                {
                    old.UserId = null;
                    old.Channels.Clear();
                }
                session.UserId = userId;
                session.Nickname = nickname;
            }
            foreach (Session old in older)
            {
                send(old, Wire.ChatError, new[] { Wire.LoginDuplicated });
            }
            send(session, Wire.LoginAck, null);
            Server.WriteLog("chat: login " + userId + " (" + nickname + ")" + (older.Count > 0 ? ", older connection told LoginDuplicated" : string.Empty));
        }

        private static void send(Session session, ushort opCode, byte[] body)
        {
            byte[] packet = Wire.Packet(opCode, body);
            try
            {
                lock (session.WriteLock)
                {
                    session.Stream.Write(packet, 0, packet.Length);
                    session.Stream.Flush();
                }
            }
            catch (Exception)
            {
            }
        }

        private static void close(Session session)
        {
            try
            {
                session.Client.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
