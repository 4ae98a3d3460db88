using System.Net;
using System.Net.Sockets;

namespace BelviVo.Tests
{
    /// <summary>
    /// A free port on 127.0.0.1, and an HttpListener started on it: the tests' loopback servers.
    /// </summary>
    static class Loopback
    {
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static HttpListener Listen(out string url)
        {
            url = $"http://127.0.0.1:{FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            return listener;
        }
    }
}
