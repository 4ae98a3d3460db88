using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using LanraVia.Gps;

namespace ZensaLix.Usb
{
    public partial class DeviceDetecting
    {
        /// <summary>
        /// The devices a provider may serve: the serial ports (NMEA receivers), the removable
        /// drives (Garmin GPX storage) and the Windows location service. The providers probe them.
        /// </summary>
        private static List<IDevice> GetDevices()
        {
            var devices = new List<IDevice>();

            foreach (string port in SerialPort.GetPortNames())
                devices.Add(new PortableDevice { Devicetype = DeviceType.Com, Name = port, Source = port });

            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.DriveType == DriveType.Removable)
                    devices.Add(new PortableDevice { Devicetype = DeviceType.Usb_Garmin_gpx, Name = drive.Name, Source = drive.RootDirectory.FullName });
            }

            devices.Add(new PortableDevice { Devicetype = DeviceType.Windows, Name = DeviceType.Windows.ToString() });
            return devices;
        }
    }
}
