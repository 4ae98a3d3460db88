/*
 * Adapts the Windows location API (GeoCoordinateWatcher from System.Device.Location) to the app's
 * GPS provider interfaces, turning each reported position into a Coordinate with speed in km/h, a
 * course and a fix grade. A capability check starts a short-lived watcher to read the OS
 * permission and set Capabilities, Name and Status. Live tracking uses a separate long-lived
 * watcher that GpsOnlineActive starts and stops. The Status setter is the shared hub: each change
 * of value raises OnGpsStatusChanged and goes to Log, which writes to a daily log only when the
 * NMEA-logging setting is on. _lastPos keeps the previous fix so speed and course can be estimated
 * when the sensor reports none.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Gps;
using LanraVia.Localization;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Threading;
using System.Threading.Tasks;

namespace ZensaLix.Usb
{
    public class WindowsLocationWatcher : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        /// <summary>
        /// Probes with high accuracy and discards the boolean result of the overload.
        /// </summary>
        async Task CheckSensor()
        {
            await CheckSensor(GeoPositionAccuracy.High);
        }

        /// <summary>
        /// Returns true once TryStart succeeds, whichever permission branch then runs. It returns
        /// false if the watcher did not start within the timeout or if anything threw.
        /// </summary>
        async Task<bool> CheckSensor(GeoPositionAccuracy accuracy)
        {
            GeoCoordinateWatcher watcher = null;
            bool haspermission = false;
            // Name is reset first so a suffix added by an earlier check does not carry over into
            // this one.
            Name = AppResources.WindowsLocationService1;
            try
            {
                watcher = new GeoCoordinateWatcher(accuracy);

                // Passing false does not suppress the Windows permission prompt; TryStart gives up
                // after five seconds and returns false.
                if (watcher.TryStart(false, TimeSpan.FromSeconds(5)))
                {
                    // LiveTracking is advertised as soon as the watcher starts, before the
                    // permission value is examined.
                    Capabilities = Capabilities.LiveTracking;
                    if (watcher.Permission == GeoPositionPermission.Denied)
                    {
                        Status = AppResources.WinLocationPermissionHint;
                        Name = AppResources.WindowsLocationService1 + Wj.SJ0.Q903(10682) + AppResources.WinLocationPermission + Wj.SJ0.Q903(10690);
                    }
                    else if (watcher.Permission == GeoPositionPermission.Granted)
                    {
                        Status = Wj.SJ0.Q903(174608);
                    }
                    else
                    {
                        Status = Wj.SJ0.Q903(174636) + watcher.Permission.ToString();
                        Name = AppResources.WindowsLocationService1 + Wj.SJ0.Q903(10682) + Status + Wj.SJ0.Q903(10690);
                    }
                    QvxApp.Diagnose.AddEvent(Wj.SJ0.Q903(174654), EventType.Information, Status, false);
                    haspermission = true;
                }
            }
            catch (Exception ex)
            {
                // A failure while constructing or starting leaves haspermission false and
                // Capabilities as it was.
                QvxApp.Diagnose.AddEvent(Wj.SJ0.Q903(174654), EventType.Error, ex.Message, false);
            }
            finally
            {
                // The probe watcher is stopped in every case; the null check covers a constructor
                // that threw before assignment.
                watcher?.Stop();
            }
            return haspermission;
        }

        /// <summary>
        /// Caller-supplied device; gives Source its name and decides in CheckCapabilities whether
        /// probing happens.
        /// </summary>
        private LanraVia.Gps.IDevice _device;
        /// <summary>
        /// Created lazily on the first enable and kept for reuse across later enable/disable
        /// cycles.
        /// </summary>
        private GeoCoordinateWatcher _watcher;
        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        private GpsLocationChangedDelegate _onLocationChanged;
        private GpsRawDataDelegate _onRawData;
        /// <summary>
        /// Lock-free subscription: each pass builds a new combined delegate and swaps it in only if
        /// the field still holds the value read. If another thread changed the field in between,
        /// the loop retries with the newer value.
        /// </summary>
        public event GpsLocationChangedDelegate OnGpsLocationChanged
        {
            add
            {
                GpsLocationChangedDelegate origvalue;
                GpsLocationChangedDelegate value2;
                origvalue = _onLocationChanged;
                do
                {
                    value2 = origvalue;
                    origvalue = System.Threading.Interlocked.CompareExchange<GpsLocationChangedDelegate>(ref _onLocationChanged, (GpsLocationChangedDelegate)Delegate.Combine(value2, value), origvalue);
                } while (origvalue != value2);
            }
            remove
            {
                GpsLocationChangedDelegate origvalue;
                GpsLocationChangedDelegate value2;
                origvalue = _onLocationChanged;
                do
                {
                    value2 = origvalue;
                    origvalue = System.Threading.Interlocked.CompareExchange<GpsLocationChangedDelegate>(ref _onLocationChanged, (GpsLocationChangedDelegate)Delegate.Remove(value2, value), origvalue);
                } while (origvalue != value2);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as OnGpsLocationChanged, applied to the raw-data delegate.
        /// </summary>
        public event GpsRawDataDelegate OnRawData
        {
            add
            {
                GpsRawDataDelegate origvalue;
                GpsRawDataDelegate value2;
                origvalue = _onRawData;
                do
                {
                    value2 = origvalue;
                    origvalue = System.Threading.Interlocked.CompareExchange<GpsRawDataDelegate>(ref _onRawData, (GpsRawDataDelegate)Delegate.Combine(value2, value), origvalue);
                } while (origvalue != value2);
            }
            remove
            {
                GpsRawDataDelegate origvalue;
                GpsRawDataDelegate value2;
                origvalue = _onRawData;
                do
                {
                    value2 = origvalue;
                    origvalue = System.Threading.Interlocked.CompareExchange<GpsRawDataDelegate>(ref _onRawData, (GpsRawDataDelegate)Delegate.Remove(value2, value), origvalue);
                } while (origvalue != value2);
            }
        }

        public Capabilities Capabilities { get; private set; }
        public GpsDeviceLimits Limits { get; set; }
        public string Name { get; set; } = AppResources.WindowsLocationService1;
        /// <summary>
        /// Info and StatusText both mirror the current status text; values assigned to them are
        /// ignored.
        /// </summary>
        public string Info { get => _status; set { } }
        public string StatusText { get => _status; set { } }

        public string Source { get => _device.Name; set { } }
        public ViewModel DataAsTempViewmodel { get;  set ; }

        public WindowsLocationWatcher(IDevice device)
        {
            _device = device;
            // Written to the field directly, so construction raises no status event and writes no
            // log entry.
            _status = Wj.SJ0.Q903(12954);
        }

        public void Dispose()
        {
        }

        private string _status;
        /// <summary>
        /// Equal values are ignored, so repeated identical watcher statuses neither notify
        /// subscribers nor log again. On a change, subscribers are notified first, then the entry
        /// is logged with flushcache set.
        /// </summary>
        private string Status
        {
            get => _status; set
            {
                if (_status != value)
                {
                    _status = value;
                    OnGpsStatusChanged?.Invoke(_status);
                    Log(null, Wj.SJ0.Q903(12978) + _status, true);
                }
            }
        }

        /// <summary>
        /// This provider stores no marks, so it always returns an empty list.
        /// </summary>
        public async Task<List<IMarkEx>> Receive()
        {
            return new List<IMarkEx>();
        }

        public Task Send(List<IMarkEx> marks)
        {
            return null;
        }

        public object SendParameterControl(LanraVia.Db.Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        public Task Remove(IMarkEx markex)
        {
            throw new NotImplementedException();
        }

        public Task<bool> Download(LanraVia.Files.FileProperties @file, string localpath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only Windows-type devices are probed; for others the current Capabilities value,
        /// initially the default, is returned unchanged.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
        {
            if (_device.Devicetype == DeviceType.Windows)
                await CheckSensor();
            return Capabilities;
        }


        bool _gpsOnlineActive;

        /// <summary>
        /// Acts only on a real change of value. Enabling reuses or creates the watcher, starts it
        /// and attaches both handlers. Disabling detaches the handlers and stops the watcher but
        /// keeps it. Disabling before any enable only updates the flag.
        /// </summary>
        public bool GpsOnlineActive
        {
            get => _gpsOnlineActive; set
            {
                if (_gpsOnlineActive != value)
                {
                    _gpsOnlineActive = value;
                    if (_gpsOnlineActive)
                    {
                        if (_watcher == null)
                            _watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
                        // With a 2 m threshold, PositionChanged fires only after the device has
                        // moved at least that far.
                        _watcher.MovementThreshold = 2.0;
                        _watcher.Start();
                        _watcher.StatusChanged += _watcher_StatusChanged;
                        _watcher.PositionChanged += _watcher_PositionChanged;
                        Status = Wj.SJ0.Q903(12376);
                    }
                    else if (_watcher != null)
                    {
                        Status = Wj.SJ0.Q903(12392);
                        _watcher.StatusChanged -= _watcher_StatusChanged;
                        _watcher.PositionChanged -= _watcher_PositionChanged;
                        _watcher.Stop();
                    }
                }

            }
        }

        /// <summary>
        /// The watcher's status enum name, such as Ready or NoData, becomes the status text.
        /// </summary>
        private void _watcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            var pos = e.Status;
            Status = pos.ToString();
        }


        Logging _logging;

        /// <summary>
        /// Previous converted fix. It is seeded with the first fix itself, so the first speed and
        /// course are computed between two identical points.
        /// </summary>
        private Coordinate _lastPos;

        private void _watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // The raw event is logged before conversion, so sensor values are recorded even if
            // later steps misbehave.
            Log(e, "");
            var wcoord = e.Position.Location;

            var pos = new LanraVia.Geo.Coordinate(wcoord.Latitude, wcoord.Longitude, wcoord.Altitude, 0, 0, e.Position.Timestamp.DateTime, wcoord.HorizontalAccuracy, wcoord.VerticalAccuracy, 0);

            if (_lastPos == null)
            {
                _lastPos = pos;
            }
            // NaN means the sensor gave no speed. In that case it is derived from the last and
            // current fixes in m/s and scaled by 3.6; for example, 10 m in 2 s gives 5 m/s, which
            // is 18 km/h.
            if (double.IsNaN(wcoord.Speed))
            {
                //Auto calc speed
                pos.Speed = Calculations.CalSpeedMeterSec(_lastPos, pos) * 3.6;

            }
            else
            {
                //speed in m/s, converted to km/h
                pos.Speed = wcoord.Speed * 3.6;
            }
            // A reported course of 0 is treated like a missing one, as is any value outside
            // -400..400; these are recomputed from the bearing between the last and current fixes.
            if (double.IsNaN(wcoord.Course) || wcoord.Course == 0 || !HelperX.IsBetween(wcoord.Course, -400, 400))
            {
                //auto calc course
                pos.Course = Calculations.CalcCourse(_lastPos, pos);
            }
            else
            {
                //GPS in Degree: 
                pos.Course = wcoord.Course;
            }



            // Unknown or zero coordinates give Fix.Unknown. Horizontal accuracy under 50 m gives
            // Precise: 12 m qualifies, while 65 m or a NaN accuracy falls through to Fix2D.
            if (wcoord.IsUnknown == true || wcoord.Latitude == 0 || wcoord.Longitude == 0)
            {
                pos.More.Fix = Fix.Unknown;
            }
            else if (wcoord.HorizontalAccuracy < 50)
            {
                pos.More.Fix = Fix.Precise;
            }
            else
            {
                pos.More.Fix = Fix.Fix2D;
            }
            // Updated only after speed and course are derived, so the next event measures against
            // this fix.
            _lastPos = pos;
            // Because the setter ignores equal values, subscribers hear about the fix grade only
            // when it changes, while location events fire for every position.
            Status = pos.More.Fix.ToString();
            _onLocationChanged?.Invoke(pos);
        }

        /// <summary>
        /// Writes nothing unless NMEA logging is enabled. When event args are given, their
        /// formatted fields replace the passed line. Every exception, including one thrown while
        /// reading settings, is swallowed so that logging cannot interrupt position handling.
        /// </summary>
        void Log(GeoPositionChangedEventArgs<GeoCoordinate> e, string line, bool flushcache = false)
        {
            try
            {
                if (BelviVo.QvxApp.Settings.Gps.LogNmea == true)
                {

                    if (e != null)
                    {
                        var wcoord = e.Position.Location;
                        line = string.Format(
                            Wj.SJ0.Q903(13010),
                            wcoord.Latitude.ToString(),
                            wcoord.Longitude.ToString(), wcoord.Altitude.ToString(),
                            e.Position.Timestamp.DateTime.ToString(),
                            wcoord.HorizontalAccuracy.ToString(),
                            wcoord.VerticalAccuracy.ToString(),
                            wcoord.Speed.ToString(),
                            wcoord.Course.ToString()
                            );
                    }

                    // The logger is created on the first enabled write and reused afterwards.
                    if (_logging == null)
                    {
                        _logging = new Logging(Wj.SJ0.Q903(13090), 50);
                    }
                    // Each entry is prefixed with the local time of writing; flushcache is passed
                    // through to the logger.
                    _logging.LogDailyCleaned(DateTime.Now.ToLongTimeString() + Wj.SJ0.Q903(13130) + line, flushcache);
                }
            }
            catch (Exception)
            {
            }

        }
    }

}
