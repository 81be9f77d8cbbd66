// Plain stand-in for the game's server: starts the HTTP part and the chat part on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// One running stand-in: the HTTP acts (and the platform account server, same root) on
    /// httpPort, the chat server on chatPort. Reply files come from dataFolder (acts/, data/ and public/),
    /// by default the folder beside this assembly.
    /// </summary>
    public sealed class Server : IDisposable
    {
        /// <summary>Where the stand-in writes one line per request or chat event; null for silence.</summary>
        public static Action<string> Log = line => Console.Error.WriteLine("[GameServer] " + line);

        private readonly HttpPart mHttp;
        private readonly ChatServer mChat;

        private Server(int httpPort, int chatPort, string dataFolder)
        {
            HttpPort = httpPort;
            ChatPort = chatPort;
            DataFolder = dataFolder;
            Host = "http://127.0.0.1:" + httpPort + "/";
            mChat = new ChatServer(chatPort);
            mHttp = new HttpPart(this);
        }

        /// <summary>
        /// Starts both parts and returns once they listen. Throws when a port is taken.
        /// </summary>
        public static Server Start(int httpPort, int chatPort, string dataFolder = null)
        {
            if (string.IsNullOrEmpty(dataFolder))
            {
                dataFolder = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            }
            Server server = new Server(httpPort, chatPort, Path.GetFullPath(dataFolder));
            try
            {
                server.mChat.Start();
                server.mHttp.Start();
            }
            catch
            {
                server.Stop();
                throw;
            }
            WriteLog("listening on " + server.Host + " (chat 127.0.0.1:" + chatPort + "), files from " + server.DataFolder);
            return server;
        }

        public int HttpPort { get; private set; }

        public int ChatPort { get; private set; }

        /// <summary>The folder holding acts/, data/ and public/.</summary>
        public string DataFolder { get; private set; }

        /// <summary>The stand-in's own address, ending in "/", e.g. http://127.0.0.1:8600/ ({{host}}).</summary>
        public string Host { get; private set; }

        /// <summary>The acts answered so far, oldest first (a copy).</summary>
        public IList<ServedRequest> Requests
        {
            get { return mHttp.Requests; }
        }

        /// <summary>The user ids logged in to the chat part now.</summary>
        public IList<string> ChatUsers
        {
            get { return mChat.Users; }
        }

        internal ChatServer Chat
        {
            get { return mChat; }
        }

        public void Stop()
        {
            mHttp.Stop();
            mChat.Stop();
        }

        public void Dispose()
        {
            Stop();
        }

        internal static void WriteLog(string line)
        {
            Action<string> log = Log;
            if (log != null)
            {
                log(line);
            }
        }
    }

    /// <summary>One act the HTTP part answered: its name, the query and form fields, and the reply code.</summary>
    public sealed class ServedRequest
    {
        public string Act;
        public Dictionary<string, string> Fields;
        public int Code;

        public override string ToString()
        {
            return Act + " code " + Code;
        }
    }
}
