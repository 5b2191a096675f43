using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Syromex.Library.Tests
{
    /// <summary>An HTTP server on 127.0.0.1 with a free port, answering each request with the test's handler.</summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Action<HttpListenerContext> handle;
        public readonly string Url;
        public readonly List<string> Requests = new List<string>();

        public LocalHttpServer(Action<HttpListenerContext> handle)
        {
            this.handle = handle;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; }
                lock (Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + context.Request.Headers["Range"]);
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { handle(context); }
                    catch { }
                    finally { try { context.Response.Close(); } catch { } }
                });
            }
        }

        /// <summary>Sends bytes (honouring a Range header) in chunks, waiting between them.</summary>
        public static void Send(HttpListenerContext context, byte[] data, int chunk = 65536, int delayMs = 0)
        {
            var response = context.Response;
            int start = 0, end = data.Length - 1;
            var range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                var parts = range.Substring(6).Split('-');
                start = int.Parse(parts[0]);
                if (parts[1].Length > 0) end = Math.Min(end, int.Parse(parts[1]));
                response.StatusCode = 206;
                response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + data.Length);
            }
            response.ContentLength64 = end - start + 1;
            for (var offset = start; offset <= end; offset += chunk)
            {
                if (offset > start && delayMs > 0) Thread.Sleep(delayMs);
                response.OutputStream.Write(data, offset, Math.Min(chunk, end - offset + 1));
                response.OutputStream.Flush();
            }
        }

        public static byte[] RandomBytes(int count, int seed)
        {
            var data = new byte[count];
            new Random(seed).NextBytes(data);
            return data;
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
