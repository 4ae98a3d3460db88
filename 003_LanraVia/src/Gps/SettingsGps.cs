using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace LanraVia.Gps
{
    public static class SettingsGps
    {
        /// <summary>
        /// The serial ports of the computer, sorted.
        /// </summary>
        public static List<string> getUsbComPortsList()
        {
            return SerialPort.GetPortNames().Distinct().OrderBy(p => p).ToList();
        }
    }
}
