/*
 * Runs an HTTP listener on a loopback port in the background and records each request's act query
 * value in arrival order. Each request is answered with whatever the answer callback returns for
 * its act. Count tallies one act, and Dispose stops the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Hunter.Tests
{
    /// <summary>A local HTTP listener that answers each act with the body the test gives, and counts the acts.</summary>
    sealed class TestServer : IDisposable
    {
        /// <summary>
        /// The starting port varies by process id, and each server without a given port takes the
        /// next one.
        /// </summary>
        static int nextPort = 18600 + Environment.ProcessId % 500;
        readonly HttpListener listener = new HttpListener();
        public readonly ConcurrentQueue<string> Acts = new ConcurrentQueue<string>();
        public readonly string Root;

        public TestServer(Func<string, string> answer, int port = 0)
        {
            if (port == 0) port = nextPort++;
            Root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Root);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is closed, which ends the loop.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    string act = context.Request.QueryString["act"];
                    Acts.Enqueue(act);
                    var bytes = Encoding.UTF8.GetBytes(answer(act));
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        public int Count(string act) => System.Linq.Enumerable.Count(Acts, a => a == act);

        public void Dispose() => listener.Close();
    }
}
