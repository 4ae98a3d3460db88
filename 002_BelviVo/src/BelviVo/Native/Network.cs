/*
 * Reports whether the machine is online by asking the Windows WinINet API, and creates HttpClient
 * instances that can decompress responses themselves. Available is the public check and goes only
 * through InternetGetConnectedState; the ping and DNS probes are separate private checks that it
 * does not call. The static constructor runs once before first use and hooks both NetworkChange
 * events to handlers with empty bodies.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace BelviVo.Native
{
    public class Network
    {
        private static bool _networkIsAvailable;

        static Network()
        {
            _networkIsAvailable = true;
            NetworkChange.NetworkAddressChanged += NetworkAddressChangedHandler;
            NetworkChange.NetworkAvailabilityChanged += NetworkAvailability;
        }

        private static void NetworkAvailability(object sender, NetworkAvailabilityEventArgs e)
        {
        }

        private static void NetworkAddressChangedHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The API writes the connection flags to the out value; the second argument is reserved
        /// and passed as zero.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);


        /// <summary>
        /// With useGZip the handler asks for gzip and deflate and decodes them, so callers read
        /// plain content. Otherwise the default handler keeps compressed bodies as they arrive.
        /// </summary>
        public static HttpClient CreateHttpClient(bool useGZip)
        {
            if (useGZip)
            {
                HttpClientHandler httpClientHandler = new HttpClientHandler();
                httpClientHandler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                return new HttpClient(httpClientHandler);
            }
            return new HttpClient();
        }

        private static bool InetAvailableSLOW()
        {
            Ping ping = new Ping();
            // Waits at most 100 ms; any status other than Success, including a timeout, counts as
            // offline.
            PingReply reply = ping.Send(IPAddress.Parse("8.8.8.8"), 100);
            if (reply.Status != IPStatus.Success)
            {
                return false;
            }
            return true;
        }

        private static bool NetworkHelper()
        {
            int Description = 0;
            // Only the return value decides; the flags written to Description are ignored.
            if (InternetGetConnectedState(out Description, 0))
            {
                return true;
            }
            return false;
        }

        private static bool InetAvailableAPI_BAD()
        {
            try
            {
                // Resolution failures throw and are turned into false by the catch.
                return Dns.GetHostEntry("www.gogl.com") != null;
            }
            catch
            {
                return false;
            }
        }

        public static bool Available()
        {
            return NetworkHelper();
        }
    }
}
