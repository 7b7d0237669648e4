/*
 * A small HTTP server for tests that listens on a free loopback port. It serves requests one at a
 * time on a background task, running the handler and then closing the response. Dispose closes the
 * listener, which ends that loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace RendaNia.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 that answers every request with the given handler.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public string Url { get; }

        public LocalServer(Action<HttpListenerContext> handler)
        {
            // Port 0 lets the system pick a free port, and the probe is stopped so the listener
            // can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is closed, which ends the task.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    handler(context);
                    context.Response.Close();
                }
            });
        }

        public static void Reply(HttpListenerContext context, int status, string body)
        {
            context.Response.StatusCode = status;
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
