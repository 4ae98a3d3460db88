using System.Collections.Generic;
using Microsoft.Win32;
using LanraVia.Gps;

namespace ZensaLix.Usb
{
    public partial class DeviceManager
    {
        /// <summary>
        /// Starts watching the USB hubs and runs the first scan of the devices in the background.
        /// </summary>
        public DeviceManager()
        {
            _cache = new List<IGpsDataProvider>();
            _providers = new List<IGpsDataProvider>();
            _deviceWatcher = new DeviceDetecting(this);
            _deviceWatcher.Listen();
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            _ = Refresh();
        }
    }
}
