using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxmeFen.Tests
{
    /// <summary>
    /// A HttpListener on 127.0.0.1 that answers every request with the reply that the test gives
    /// for its path, and keeps each request's method, path and body in the order they came in.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Action<HttpListenerContext, string> _answer;
        public readonly string Prefix;
        public readonly BlockingCollection<string> Requests = new BlockingCollection<string>();

        public LocalServer(Func<HttpListenerRequest, string, byte[]> reply)
            : this((Action<HttpListenerContext, string>)((ctx, body) =>
            {
                byte[] data = reply(ctx.Request, body);
                ctx.Response.ContentLength64 = data.Length;
                ctx.Response.OutputStream.Write(data, 0, data.Length);
            }))
        {
        }

        /// <summary>
        /// A server whose test writes each response itself, as one that serves slowly.
        /// </summary>
        public LocalServer(Action<HttpListenerContext, string> answer)
        {
            _answer = answer;
            Prefix = "http://127.0.0.1:" + FreePort() + "/";
            _listener.Prefixes.Add(Prefix);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static LocalServer Json(Func<string, string> reply)
        {
            return new LocalServer((req, body) => Encoding.UTF8.GetBytes(reply(req.Url.AbsolutePath)));
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                Requests.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " " + body);
                // Each reply on its own thread, so that a test may hold one until another request is in.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        _answer(ctx, body);
                        ctx.Response.Close();
                    }
                    // the client or the server went away
                    catch (HttpListenerException) { }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                });
            }
        }

        public string NextRequest()
        {
            string r;
            Assert.True(Requests.TryTake(out r, 10000), "no request reached the server");
            return r;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
