/*
 * Serves fixed replies on the loopback address so the downloader tests need no outside network. A
 * background thread takes one request at a time, reads its whole body, and then records the
 * request and its body before replying. Dispose closes the listener, which ends that thread.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace App.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1. "/data" answers with Body, "/echo" with the request body, and
    /// any other path with 404. Each request whose body arrived whole is recorded.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        /// <summary>
        /// The 60000 bytes are many times the buffer sizes the tests set, so a download takes many
        /// reads.
        /// </summary>
        internal static readonly byte[] Body = Pattern(60000);

        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// Requests and Bodies get one entry each per request, in the same order, so tests can take
        /// from them in step.
        /// </summary>
        internal readonly BlockingCollection<HttpListenerRequest> Requests = new BlockingCollection<HttpListenerRequest>();

        internal readonly BlockingCollection<byte[]> Bodies = new BlockingCollection<byte[]>();

        internal TestServer()
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        internal string Url { get; }

        internal static byte[] Pattern(int length)
        {
            var bytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                // For example, i = 40 gives 280 % 251 = 29. Values stay below 251 and repeat every
                // 251 bytes, so a shifted or missing chunk breaks equality.
                bytes[i] = (byte)(i * 7 % 251);
            }
            return bytes;
        }

        internal static int FreePort()
        {
            // Port 0 asks the system for any free port, which is read back and then released.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once Dispose has closed the listener, which ends this loop
                    // and the thread.
                    return;
                }
                try
                {
                    var received = new MemoryStream();
                    // A request whose body cannot be read whole throws here, before it is
                    // recorded.
                    context.Request.InputStream.CopyTo(received);
                    Requests.Add(context.Request);
                    Bodies.Add(received.ToArray());
                    byte[] reply = context.Request.Url.AbsolutePath == "/data" ? Body
                        : context.Request.Url.AbsolutePath == "/echo" ? received.ToArray() : null;
                    context.Response.StatusCode = reply == null ? 404 : 200;
                    // A 404 still gets an empty body with a length of 0, so the response closes
                    // normally.
                    reply = reply ?? new byte[0];
                    context.Response.ContentLength64 = reply.Length;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // Any failure drops the connection, which the client sees as a failed request.
                    context.Response.Abort();
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
