/*
 * Adapts a device whose Source may be a Windows API Code Pack Sensor to the IGpsDataProvider
 * interface. CheckCapabilities is the entry point that does work: for a location-type device whose
 * Source is a Sensor, CheckSensor reads the sensor state, sets Capabilities and Name, and
 * subscribes to the sensor's data and state events. Source reads through to the wrapped device's
 * name. GpsOnlineActive, StatusText, Dispose and the mark and file transfer methods throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Gps;
using LanraVia.Db;
using System.IO.Ports;
using GarXface;
using Microsoft.WindowsAPICodePack.Sensors;
using LanraVia.Files;
using LanraVia;

namespace ZensaLix.Usb
{
    public class LocationSensor_notused : IGpsDataProvider
    {

 

        /// <summary>
        /// Wrapped device: its Devicetype and Source pick the path in CheckCapabilities, and its
        /// Name backs Source.
        /// </summary>
        private IDevice _device;

        public LocationSensor_notused(IDevice device)
        {
            _device = device;
        }

        public event GpsStatusChangedDelegate OnGpsStatusChanged;

        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;
        /// <summary>
        /// Stays at its default until CheckSensor finds a usable sensor state, which sets it to
        /// Location.
        /// </summary>
        public Capabilities Capabilities { get; private set; }
         

        public GpsDeviceLimits Limits { get; set; }

        public string Name { get; set; }

        public string Info { get; set; }

        public string Source
        {
            get { return _device.Name; }
            // The setter discards the value, so Source always reflects the current device name.
            set { }
        }
         
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }
 

        public ViewModel DataAsTempViewmodel { get; set; }

        public bool GpsOnlineActive
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public string StatusText
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns Capabilities as it stands after the check; a device that is not of type
        /// location, or whose Source is not a Sensor (a null Source fails the type pattern), leaves
        /// it unchanged.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
        {
            switch (_device.Devicetype)
            {
                case DeviceType.location:
                    switch (_device.Source)
                    {
                        case Sensor s:
                            await CheckSensor(s);
                            break;
                    }

                    break;
                default:
                   break;
            }

            
            return Capabilities;

        }
        private async Task CheckSensor(Microsoft.WindowsAPICodePack.Sensors.Sensor sensor)
        {
            try
            {   
                // Initializing, Ready and NoData count as usable; any other state only rewrites
                // Name, e.g. a sensor named Gps in state AccessDenied gets "GpsAccessDenied -
                // Removing from list".
                switch(sensor.State)
                {
                    case SensorState.Initializing:
                    case SensorState.Ready:
                    case SensorState.NoData:
                        Capabilities = Capabilities.Location;
                        Name = sensor.FriendlyName;
                        // Each call attaches the handlers again, so checking the same usable
                        // sensor twice subscribes them twice.
                        sensor.DataReportChanged += new DataReportChangedEventHandler(Sensor_DataReportChanged);
                        sensor.StateChanged += new StateChangedEventHandler(Sensor_StateChanged);

                        break;
                    default:
                        Name = sensor.FriendlyName + sensor.State.ToString() + " - Removing from list";
                        break;
                }

                
            }
            catch (Exception ee)
            {
            }
        }

        private void Sensor_StateChanged(Microsoft.WindowsAPICodePack.Sensors.Sensor sender, EventArgs e)
        {
         
        }


 
  

        private void Sensor_DataReportChanged(Microsoft.WindowsAPICodePack.Sensors.Sensor sender, EventArgs e)
        {
           
        }

        private void ClosePort(object state)
        {
            try
            {
                (state as SerialPort).Close();
            }
            catch (Exception e)
            { }
        }

        public void Dispose()
        {
            throw new NotSupportedException();
        }

        public Task<List<IMarkEx>> Receive()
        {
            throw new NotSupportedException();
        }

        public Task Send(List<IMarkEx> marks)
        {
            throw new NotSupportedException();
        }

        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }
    }
}
