/*
 * Serves HTTP on a loopback port for the tests. The constructor finds a free port and registers it
 * as the listener prefix. It then starts a background thread that passes each request to the given
 * handler until Dispose stops the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Companions.Tests
{
    /// <summary>
    /// A small HTTP listener on a free loopback port for the tests; each request goes to the handler.
    /// </summary>
    public sealed class LocalHttp : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public LocalHttp(Action<HttpListenerContext> aHandler)
        {
            // Binding to port 0 lets the system choose a free port. The probe is stopped so that
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    // Errors from a single request are swallowed, and so is the exception
                    // GetContext throws once Stop ends the listener. The loop then checks
                    // IsListening again.
                    try { aHandler(listener.GetContext()); }
                    catch { }
                }
            }) { IsBackground = true }.Start();
        }

        public static void Answer(HttpListenerContext aContext, string aText)
        {
            byte[] data = Encoding.UTF8.GetBytes(aText);
            // The length is set before writing, so the response goes out with a fixed length.
            aContext.Response.ContentLength64 = data.Length;
            aContext.Response.OutputStream.Write(data, 0, data.Length);
            aContext.Response.Close();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
