using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using LanraVia.Diagnose;

namespace BelviVo
{
    public static class HelperSystem
    {
        /// <summary>
        /// Logs the exception of a faulted task, which nobody awaits, under the source's name.
        /// </summary>
        public static void CheckTask(Task task, string source)
        {
            if (task.IsFaulted)
                QvxApp.Diagnose?.AddEvent(source, EventType.Exception, task.Exception.GetBaseException().ToString(), false);
        }

        /// <summary>
        /// The IPv4 address under which this computer is reached in the local network, or the
        /// loopback address when it has none.
        /// </summary>
        public static string xf3()
        {
            var address = Dns.GetHostAddresses(Dns.GetHostName())
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            return (address ?? IPAddress.Loopback).ToString();
        }
    }
}
