/*
 * Watches WMI for USB hub instance events and, after a short delay, rescans the attached devices
 * and passes the list to a DeviceManager. Listen starts the watcher on a background task. Each
 * event stores the event object and starts a one-shot timer only if none is pending, so a burst of
 * events yields one scan. The timer callback runs UpdateDeviceList and then clears the timer so a
 * later event can schedule the next scan.
 */
using QvWpd;
using LanraVia.Diagnose;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Threading.Tasks;

namespace ZensaLix.Usb
{
    public partial class DeviceDetecting : IDisposable
    {
        private Timer _timer;
        private const int _timerWait = 2000;
        private ManagementBaseObject _obj;
        private ManagementEventWatcher _deviceWatcher;
        private DeviceManager _manager;
        public DeviceDetecting(DeviceManager manager)
        {
            _manager = manager;
        }

        public void Listen()
        {
            Task.Run(() =>
            {
                _deviceWatcher = new ManagementEventWatcher();
                // __InstanceOperationEvent covers creation, deletion and modification, and WITHIN
                // 1 asks WMI to poll at one-second intervals.
                _deviceWatcher.Query = new WqlEventQuery("SELECT * FROM __InstanceOperationEvent WITHIN 1 WHERE Targetinstance ISA 'Win32_USBHub'");
                _deviceWatcher.EventArrived += (sender, e) =>
                {
                    _obj = e.NewEvent as ManagementBaseObject;
                    // A period of -1 makes the timer fire once, 2000 ms after it is created; hub
                    // events at 0 s and 0.5 s give a single scan at about 2 s.
                    if (_timer == null)
                        _timer = new Timer(UpdateDevicesTimerProc, null, _timerWait, -1);
                };
                _deviceWatcher.Start();
            });

        }

        public void Dispose()
        {
            if(_deviceWatcher != null)
                _deviceWatcher.Stop();
        }

        public async Task UpdateDeviceList()
        {
            _manager.NotifyBusy(true);
            try
            {
                List<LanraVia.Gps.IDevice> list = GetDevices();
                await _manager.Find(list);
            }
            finally
            {
                // Busy is reported as false whether or not Find completes.
                _manager.NotifyBusy(false);
            }
        }
        /// <summary>
        /// Catching here keeps a failed scan from escaping this async void timer callback.
        /// </summary>
        private async void UpdateDevicesTimerProc(object state)
        {
            QvxApp.Diagnose.AddEvent("DeviceDetecting", EventType.Debug, "Checking ports...", false);
            try
            {
                await UpdateDeviceList();
            }
            catch (Exception ex)
            {
                QvxApp.Diagnose.AddEvent("DeviceDetecting", EventType.Debug, "Device scan failed: " + ex.Message, false);
            }
            finally
            {
                // Clearing the timer in finally re-arms the delay after both successful and failed
                // scans.
                if (_timer != null)
                    _timer.Dispose();
                _timer = null;
            }
        }

    }
    class PortableDevice : LanraVia.Gps.IDevice
    {
        private object _source;
        private string _name;
        private LanraVia.Gps.DeviceType _devicetype;

        public object Source
        {
            get => _source;
            set
            {
                _source = value;
            }
        }

        public string Name { get => _name; set => _name = value; }
        public LanraVia.Gps.DeviceType Devicetype { get => _devicetype; set => _devicetype = value; }

        public PortableDevice()
        { }
        public override string ToString()
        {
            return Devicetype + " at " + Name;
        }
    }
}
