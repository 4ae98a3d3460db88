/*
 * Reads NMEA sentences from a serial port and turns them into GPS status and coordinate events.
 * The device's Source string names the port and can also give a baud rate and a poll delay;
 * ParsePortBaud splits it for both the probe and the reader. CheckCapabilities opens the port
 * briefly, and if a line passes the NMEA test it sets Name and the GpsOnline capability. Setting
 * GpsOnlineActive to true starts a background loop that keeps the port open, parses each line into
 * a coordinate and raises OnGpsLocationChanged. That loop reopens the port after failures until
 * the flag is cleared.
 */
namespace ZensaLix.Usb
{
    using LanraVia;
    using LanraVia.Db;
    using LanraVia.Files;
    using LanraVia.Gps;
    using LanraVia.Geo;
    using BelviVo;
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Threading.Tasks;

    /// <summary>
    /// Only the live-position members of the provider interfaces do any work; the mark and file
    /// members return null or throw NotSupportedException.
    /// </summary>
    public class NMEAReceiver : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        private IDevice _device;

        public event GpsStatusChangedDelegate OnGpsStatusChanged;

        public event GpsLocationChangedDelegate OnGpsLocationChanged;

        public event GpsRawDataDelegate OnRawData;

        private Capabilities _capabilities;

        public Capabilities Capabilities
        {
            get { return _capabilities; }
            private set { _capabilities = value; }
        }

        private GpsDeviceLimits _Limits;

        public GpsDeviceLimits Limits
        {
            get { return _Limits; }
            set { _Limits = value; }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _info;

        public string Info
        {
            get { return _info; }
            set { _info = value; }
        }

        /// <summary>
        /// Returns the device's Name, not its Source, and ignores any assignment; CheckNoDoubleCom
        /// parses this value as a port string.
        /// </summary>
        public string Source
        {
            get { return _device.Name; }
            set { }
        }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        /// <summary>
        /// Has no await, so it completes at once with a null list, not an empty one.
        /// </summary>
        public async Task<List<IMarkEx>> Receive()
        {
            return null;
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

        public void Dispose()
        {
        }

        public NMEAReceiver(IDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Only COM devices are probed, with their Source taken as the port string; for any other
        /// type, or when no NMEA line is seen, the capabilities keep their default value.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
        {
            if (_device.Devicetype == DeviceType.Com)
            {
                string portname = _device.Source as string;
                await this.CheckNmea(portname);
            }

            return Capabilities;
        }

        /// <summary>
        /// Runs the blocking probe on a pool thread so the caller's thread is not held while the
        /// port is polled.
        /// </summary>
        private async Task CheckNmea(string portname)
        {
            await Task.Run(() =>
            {
                NMEAReceiver.ParsePortBaud(portname, out string comport, out int combaud, out int delay);
                SerialPort serial = null;

                try
                {
                    // With the one-second ReadTimeout, ReadLine throws when bytes arrive without a
                    // line end; the catch below logs that as an open error, and the finally still
                    // disposes the port.
                    serial = new SerialPort(comport, combaud) { ReadTimeout = 1000 };
                    this.Log("check port " + portname);
                    serial.Open();

                    // Makes nine attempts, each after sleeping for the delay; with the default 250
                    // ms the probe waits about 2.25 s before it gives up, and longer if reads
                    // block.
                    for (int loop = 1; loop < 10; loop++)
                    {
                        System.Threading.Thread.Sleep(delay);

                        if (serial.BytesToRead > 0)
                        {
                            var line = serial.ReadLine();

                            this.Log(line);
                            if (LanraVia.Gps.NMEA.IsNmea(line))
                            {
                                // Name also serves as the detection flag that the log line after
                                // the loop checks.
                                this.Name = "NMEA at " + _device.Name;
                                this.Capabilities = Capabilities.GpsOnline;
                                break;
                            }
                        }
                    }

                    this.Log(string.IsNullOrEmpty(this.Name) ? "not detected" : this.Name);
                    this.Log("...checking " + portname, true);
                    serial.Close();
                }
                catch (Exception e)
                {
                    this.Log("Error opening " + portname + ": " + e.Message, true);
                }
                finally
                {
                    serial?.Dispose();
                }
            });
        }

        /// <summary>
        /// Writes nothing unless NMEA logging is enabled in settings; the Logging instance is
        /// created on first use and then reused by both the probe and the reader loop.
        /// </summary>
        private void Log(string line, bool flushcache = false)
        {
            if (QvxApp.Settings.Gps.LogNmea)
            {
                if (_logging == null)
                    _logging = new Logging("Logs/nmea", 50);
                _logging.LogThreaded($"{DateTime.Now.ToLongTimeString()}  {line}", flushcache);
            }
        }

        /// <summary>
        /// Splits "port[,baud[,delay]]". "COM3" gives COM3, 4800 baud and 250 ms; "COM3,9600,100"
        /// gives COM3, 9600 and 100. A baud or delay that fails to parse becomes 0, and the delay
        /// is read only when there are exactly three parts.
        /// </summary>
        private static void ParsePortBaud(string portname, out string comport, out int combaud, out int delay)
        {
            delay = 250;
            var combaudParts = portname.Split(',');

            if (combaudParts.Length < 2)
            {
                comport = portname;
                combaud = 4800;
            }
            else
            {
                comport = combaudParts[0];
                int.TryParse(combaudParts[1], out combaud);

                if (combaudParts.Length == 3)
                    int.TryParse(combaudParts[2], out delay);
            }
        }

        private bool _gpsOnlineActive = false;

        public bool GpsOnlineActive
        {
            get
            {
                return _gpsOnlineActive;
            }

            set
            {
                // Assigning the same value again does nothing, so a repeated true does not start a
                // second loop.
                if (_gpsOnlineActive == value)
                    return;

                _gpsOnlineActive = value;

                if (!_gpsOnlineActive)
                {
                    Status = "inactive";
                    return;
                }

                // The loop is not awaited; it notices a later false only by checking this flag
                // again.
                RunNmeaLoop();
            }
        }

        private string _status;
        private ViewModel _dataAsTempViewmodel;
        private Logging _logging;

        private string Status
        {
            get { return _status; }
            set
            {
                // Subscribers are told only when the text actually changes.
                if (_status == value)
                    return;

                _status = value;

                if (OnGpsStatusChanged != null)
                    OnGpsStatusChanged(_status);
            }
        }

        public ViewModel DataAsTempViewmodel
        {
            get { return _dataAsTempViewmodel; }
            set { _dataAsTempViewmodel = value; }
        }

        public string StatusText
        {
            get { return _status; }
        }

        public static bool CheckNoDoubleCom(List<IGpsDataProvider> providers, IGpsDataProvider provider)
        {
            if (!(provider is NMEAReceiver))
                return true;

            // Only the port part matters here; the baud and delay are discarded.
            ParsePortBaud(provider.Source, out string comport, out int scrap1, out int scrap2);

            // Case-insensitive match of the parsed port name against the port part of each
            // provider's Source, so COM1 is no duplicate of COM10. If the provider is already in
            // the list, it counts as its own duplicate.
            var dupe = providers.Find(p => (p.Source + ",").StartsWithCaseInvariant(comport + ","));
            return dupe == null;
        }

        private async void RunNmeaLoop()
        {
            await Task.Run(() =>
                {
                    NMEAReceiver self = this;

                    // The outer loop reopens the port after an exception or after the inner loop
                    // ends, for as long as the flag stays true.
                    while (self.GpsOnlineActive)
                    {
                        try
                        {
                            // Parses the device's Source, whereas this class's own Source property
                            // returns the device's Name.
                            NMEAReceiver.ParsePortBaud(self._device.Source as string, out string comport, out int combaud, out int delay);

                            using (var serial = new SerialPort(comport, combaud) { ReadTimeout = 1000 })
                            {
                                serial.Open();

                                while (self.GpsOnlineActive)
                                {
                                    //  check if something to read avoid timeout exception
                                    if (serial.BytesToRead > 0)
                                    {
                                        // Exceptions raised here, such as a timeout on a partial
                                        // line, fall to the catch, which logs them and lets the
                                        // outer loop reopen the port.
                                        string stringoutput = serial.ReadLine();

                                        var coordinate = LanraVia.Gps.NMEA.ExtractNmeaGpsInfo(stringoutput);
                                        if (coordinate != null)
                                        {
                                            // Year 1 is the default DateTime value, so a
                                            // coordinate that arrives without a timestamp is
                                            // stamped with the current local time.
                                            if (coordinate.Datetime.Year == 1)
                                                coordinate.Datetime = DateTime.Now;

                                            var fix = coordinate.More.Fix;

                                            self.Log(coordinate.ToString(), false);

                                            // Raised on the pool thread, so handlers run off the
                                            // thread that set GpsOnlineActive.
                                            self.OnGpsLocationChanged?.Invoke(coordinate);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            self.Log($"Error opening {self._device.Source}: {e.Message} ", true);
                        }

                        // Set after every pass of the outer loop, whether the pass ended in an
                        // error or because the flag went false.
                        self.Status = "Offline";
                    }
                });
        }
    }
}
