// Stand-in for the online time service LevelSceneManager.OnlineTimeUrl names: an HTTP server on 127.0.0.1 that
// answers every GET with the current local date and time ("yyyy-MM-dd HH:mm:ss").
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public static class TimeService
    {
        static HttpListener listener;
        static string url;

        /// Starts the server once; returns its address.
        public static string Start()
        {
            if (listener != null) return url;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // On the thread pool, so no caller's synchronization context waits on the endless loop.
            var server = listener;
            Task.Run(() => Serve(server));
            return url;
        }

        public static void Stop()
        {
            listener?.Close();
            listener = null;
            url = null;
        }

        static async Task Serve(HttpListener server)
        {
            while (server.IsListening)
            {
                try
                {
                    var context = await server.GetContextAsync();
                    byte[] body = Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // Stop closed the listener, or a client hung up mid-reply.
                }
            }
        }
    }
}
