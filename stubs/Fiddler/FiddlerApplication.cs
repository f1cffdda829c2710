// Stand-in for FiddlerCore, written from Main's calls: a small recording HTTP proxy on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Fiddler
{
    public static class FiddlerApplication
    {
        private static readonly string[] HopHeaders = { "Connection", "Proxy-Connection", "Keep-Alive", "Expect", "Transfer-Encoding", "Content-Length" };
        // request and status lines and headers are bytes as they come
        private static readonly Encoding HeaderEncoding = Encoding.GetEncoding("ISO-8859-1");
        private static TcpListener listener;

        public static event SessionStateHandler BeforeResponse;

        // this platform has no system proxy to register: the browser or curl is pointed at the port
        public static void Startup(int iListenPort, bool bRegisterAsSystemProxy, bool bDecryptSSL)
        {
            listener = new TcpListener(IPAddress.Loopback, iListenPort);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start(listener);
        }

        // stops listening at once; requests in flight end on their own threads
        public static void Shutdown()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
        }

        private static void Accept(object state)
        {
            var server = (TcpListener)state;
            try
            {
                while (true)
                {
                    new Thread(Serve) { IsBackground = true }.Start(server.AcceptTcpClient());
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static void Serve(object state)
        {
            using (var client = (TcpClient)state)
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new BufferedStream(stream);
                    var session = new Session();
                    var requestLine = ReadHead(reader, session.oRequest.headers);
                    if (requestLine == null)
                    {
                        return;
                    }
                    session.oRequest.headers.HTTPMethod = requestLine[0];

                    byte[] answer;
                    // bDecryptSSL is never read here: every CONNECT ends with a 501 and no tunnel.
                    // FiddlerCore instead tunnels HTTPS traffic, and decrypts it when that flag is
                    // set.
                    if (string.Equals(requestLine[0], "CONNECT", StringComparison.OrdinalIgnoreCase))
                    {
                        // https is not tunnelled
                        session.fullUrl = "https://" + requestLine[1];
                        session.responseCode = 501;
                        answer = Encoding.ASCII.GetBytes("HTTP/1.1 501 Not Implemented\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    }
                    else
                    {
                        session.fullUrl = requestLine[1];
                        if (string.Equals(session.oRequest.headers["Expect"], "100-continue", StringComparison.OrdinalIgnoreCase))
                        {
                            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
                        }
                        session.RequestBody = ReadBody(reader, session.oRequest.headers, false);
                        try
                        {
                            answer = Forward(session);
                        }
                        catch (Exception)
                        {
                            session.responseCode = 502;
                            answer = Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        }
                    }

                    // The answer bytes were built before the handler runs, so changes it makes to
                    // ResponseBody or the headers never reach the client. In FiddlerCore, by
                    // contrast, a buffered response edited in BeforeResponse is what the client
                    // receives.
                    var handler = BeforeResponse;
                    if (handler != null)
                    {
                        try
                        {
                            handler(session);
                        }
                        catch (Exception)
                        {
                            // a failing handler does not stop the proxy
                        }
                    }

                    stream.Write(answer, 0, answer.Length);
                }
                catch (Exception)
                {
                    // a broken or malformed request ends its own connection only
                }
            }
        }

        // sends the request to its target with Connection: close and returns the whole answer for the client
        private static byte[] Forward(Session session)
        {
            var uri = new Uri(session.fullUrl);
            // Each request opens its own server connection, and both sides are told Connection:
            // close. FiddlerCore instead keeps client and server connections alive for reuse.
            using (var server = new TcpClient(uri.Host, uri.Port))
            {
                var upstream = server.GetStream();
                var head = new StringBuilder();
                head.AppendFormat("{0} {1} HTTP/1.1\r\n", session.oRequest.headers.HTTPMethod, uri.PathAndQuery);
                AppendHeaders(head, session.oRequest.headers, session.RequestBody.Length);
                Write(upstream, head, session.RequestBody);

                var reader = new BufferedStream(upstream);
                var statusLine = ReadHead(reader, session.oResponse.headers);
                session.responseCode = int.Parse(statusLine[1]);
                bool noBody = string.Equals(session.oRequest.headers.HTTPMethod, "HEAD", StringComparison.OrdinalIgnoreCase) || session.responseCode < 200 || session.responseCode == 204 || session.responseCode == 304;
                session.ResponseBody = noBody ? new byte[0] : ReadBody(reader, session.oResponse.headers, true);

                var answer = new MemoryStream();
                head.Clear().AppendFormat("{0}\r\n", string.Join(" ", statusLine));
                AppendHeaders(head, session.oResponse.headers, session.ResponseBody.Length);
                Write(answer, head, session.ResponseBody);
                return answer.ToArray();
            }
        }

        private static void AppendHeaders(StringBuilder head, HTTPHeaders headers, int length)
        {
            foreach (var header in headers.Items.Where(o => !HopHeaders.Contains(o.Name, StringComparer.OrdinalIgnoreCase)))
            {
                head.AppendFormat("{0}: {1}\r\n", header.Name, header.Value);
            }
            if (length > 0 || headers["Content-Length"] != null)
            {
                head.AppendFormat("Content-Length: {0}\r\n", length);
            }
            head.Append("Connection: close\r\n\r\n");
        }

        private static void Write(Stream stream, StringBuilder head, byte[] body)
        {
            var bytes = HeaderEncoding.GetBytes(head.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(body, 0, body.Length);
        }

        // reads the first line, split in three, and the headers; null when the connection closed first
        private static string[] ReadHead(Stream stream, HTTPHeaders headers)
        {
            var first = ReadLine(stream);
            if (string.IsNullOrEmpty(first))
            {
                return null;
            }
            for (var line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers.Items.Add(new HTTPHeaderItem(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
                }
            }
            return first.Split(new[] { ' ' }, 3);
        }

        private static string ReadLine(Stream stream)
        {
            var line = new MemoryStream();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                {
                    break;
                }
                line.WriteByte((byte)b);
            }
            return HeaderEncoding.GetString(line.ToArray()).TrimEnd('\r');
        }

        // the body without chunk framing; with no length it runs to the end when toEnd is set
        private static byte[] ReadBody(Stream stream, HTTPHeaders headers, bool toEnd)
        {
            var body = new MemoryStream();
            if (string.Equals(headers["Transfer-Encoding"], "chunked", StringComparison.OrdinalIgnoreCase))
            {
                for (int size = ChunkSize(stream); size > 0; size = ChunkSize(stream))
                {
                    Copy(stream, body, size);
                    ReadLine(stream);
                }
                while (!string.IsNullOrEmpty(ReadLine(stream)))
                {
                }
            }
            else if (headers["Content-Length"] != null)
            {
                Copy(stream, body, long.Parse(headers["Content-Length"]));
            }
            else if (toEnd)
            {
                stream.CopyTo(body);
            }
            return body.ToArray();
        }

        private static int ChunkSize(Stream stream)
        {
            return Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16);
        }

        private static void Copy(Stream from, Stream to, long count)
        {
            var buffer = new byte[8192];
            while (count > 0)
            {
                int read = from.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                to.Write(buffer, 0, read);
                count -= read;
            }
        }
    }
}
