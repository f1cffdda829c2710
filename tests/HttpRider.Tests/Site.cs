/*
 * Runs a loopback HTTP server for tests on a free port and serves it from a background thread that
 * lives until disposal. Each POST body is queued in arrival order so a test can read it later.
 * Dispose closes the listener, which makes the serving loop end through its catch.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HttpRider.Tests
{
    /// <summary>
    /// A small web site on 127.0.0.1: GET answers a form page, POST keeps the posted body.
    /// </summary>
    internal sealed class Site : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public Site()
        {
            // Binding port 0 makes the OS pick an unused port, and stopping the probe releases
            // that port so HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            this.Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            this.listener.Prefixes.Add(this.Url);
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public ConcurrentQueue<string> Posts { get; } = new ConcurrentQueue<string>();

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // This blocks until a request arrives, and it throws once Dispose has closed
                    // the listener.
                    var context = this.listener.GetContext();
                    if (context.Request.HttpMethod == "POST")
                    {
                        // StreamReader decodes as UTF-8 by default, whatever charset the request
                        // declares.
                        this.Posts.Enqueue(new StreamReader(context.Request.InputStream).ReadToEnd());
                    }
                    var body = Encoding.UTF8.GetBytes("<html><body><input id=\"name\" value=\"seed\"/><input id=\"token\" value=\"t2\"/></body></html>");
                    context.Response.ContentType = "text/html";
                    // Setting the length before writing sends the page with a fixed length instead
                    // of chunked encoding.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // stopped
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }
    }
}
