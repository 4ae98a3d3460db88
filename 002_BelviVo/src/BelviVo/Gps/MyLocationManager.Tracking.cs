using System;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.Geo;
using LanraVia.Gps;
using BelviVo.UI;
using static BelviVo.UI.StatusButton;

namespace BelviVo.Gps
{
    public partial class MyLocationManager
    {
        /// <summary>
        /// Adds the flags and starts the loop when it is not running yet.
        /// </summary>
        private void RunLoop(RunLoopFlags flags)
        {
            Run(flags);
            if (_isRunning)
                return;
            _isRunning = true;
            Task.Run(CalculateLoop);
        }

        /// <summary>
        /// Adds the flags for the next pass of a running loop and wakes it.
        /// </summary>
        private void Run(RunLoopFlags flags)
        {
            lock (_runLoopLock)
                _runLoopFlags |= flags;
            _signalLoop.Set();
        }

        /// <summary>
        /// Clears the flag and tells whether it was set.
        /// </summary>
        private bool TakeRunLoopFlag(RunLoopFlags flag)
        {
            lock (_runLoopLock)
            {
                if (!_runLoopFlags.HasFlag(flag))
                    return false;
                _runLoopFlags &= ~flag;
                return true;
            }
        }

        private void Refresh()
        {
            Run(RunLoopFlags.UpdateUI);
        }

        /// <summary>
        /// Takes a provider as the position source and switches its online mode on.
        /// </summary>
        private void GpsReceived(IGpsDataProvider gps)
        {
            if (_gps != null && _gps != gps)
                StopLocationSource();

            _gps = gps;
            _gps.OnGpsLocationChanged += Looooop;
            _gps.OnGpsStatusChanged += OnGpsStatus;
            _gps.GpsOnlineActive = true;
            QvxApp.Settings.Gps.CurrentGpsOnlineDeviceName = gps.Name;
            Log("source " + gps.Name);
            UpdateCommandsOnUiThread();
        }

        private void OnGpsStatus(string status)
        {
            Log(status);
            UpdateCommandsOnUiThread();
        }

        /// <summary>
        /// Switches the source's online mode off and forgets the position.
        /// </summary>
        private void StopLocationSource()
        {
            if (_gps != null)
            {
                _gps.OnGpsLocationChanged -= Looooop;
                _gps.OnGpsStatusChanged -= OnGpsStatus;
                _gps.GpsOnlineActive = false;
            }
            _gps = null;
            Location = null;
            UpdateCommandsOnUiThread();
        }

        /// <summary>
        /// Picks the provider configured as the online GPS, as long as no source is taken.
        /// </summary>
        private void CreateGps()
        {
            if (_gps != null)
                return;
            var gps = QvxApp.DeviceManager.GetProviders(Capabilities.GpsOnline)
                .FirstOrDefault(p => p.Name == QvxApp.Settings.Gps.CurrentGpsOnlineDeviceName);
            if (gps != null)
                GpsReceived(gps);
        }

        /// <summary>
        /// On suspend the source is kept for the resume, which takes it again first.
        /// </summary>
        private void SetSuspended(bool suspended)
        {
            if (suspended)
            {
                _resumeGps = _gps;
                RunLoop(RunLoopFlags.UpdateUI | RunLoopFlags.Stop);
            }
            else if (_resumeGps != null)
            {
                RunLoop(RunLoopFlags.NeedDevice | RunLoopFlags.UpdateUI);
            }
        }

        private static bool IsDeviceState(IGpsDataProvider gps, GpsDeviceState state)
        {
            return gps.GpsOnlineActive == (state == GpsDeviceState.Running);
        }

        private static bool IsGpsLocationValid(Coordinate location)
        {
            return location != null && location.IsOk;
        }

        private bool IsLocationUnknown()
        {
            return !HasLocation;
        }

        /// <summary>
        /// The point a quarter of the visible width ahead of the location along the course.
        /// </summary>
        private static Coordinate CenterAheadOfLocation(Coordinate location, double course, LocationArea bbox)
        {
            return Calculations.CalcPointDistCourse(location, bbox.GetWidth() / 4, course);
        }

        private void UpdateCommands()
        {
            StopGpsCommand.Enabled = _isRunning;
            GpsInfosCommand.Enabled = _gps != null;
            ActivelogInfoCommand.Enabled = TrackLog != null;
            UpdateGpsOnlineStatus();
        }

        /// <summary>
        /// Follows the position on the active map when auto-centring is on.
        /// </summary>
        private void UpdateLocation()
        {
            if (QvxApp.Settings.Gps.AutoCenterLocation && Location != null)
                Application.Instance.Invoke(UpdateData);
            UpdateCommandsOnUiThread();
        }

        private void NotifyLocationChanged()
        {
            Application.Instance.AsyncInvoke(UpdateGpsOnlineStatus);
        }

        private void HandleDeviceChanged(object sender, EventArgs e)
        {
            // A source that went away is dropped; a running loop looks for the next one.
            if (_gps != null && !QvxApp.DeviceManager.Providers.Contains(_gps))
                StopLocationSource();
            if (_isRunning && _gps == null)
                Run(RunLoopFlags.NeedDevice | RunLoopFlags.UpdateUI);
        }

        private void HandleSettingsChanged(object sender, EventArgs e)
        {
            Run(RunLoopFlags.UpdateUI);
        }

        private void HandleNaviStarted(object sender, EventArgs e)
        {
            UpdateCommandsOnUiThread();
            Run(RunLoopFlags.UpdateUI);
        }

        private void HandleNaviStopped(object sender, EventArgs e)
        {
            UpdateCommandsOnUiThread();
            Run(RunLoopFlags.UpdateUI);
        }

        private static void SetButtonStatus(object button, eStatus status)
        {
            SetStatus((StatusButton)button, status);
        }

        private static void ShowError(string message)
        {
            Helper.Message(message, MessageBoxType.Error);
        }

        private static void Log(string text)
        {
            QvxApp.Diagnose?.AddEvent(nameof(MyLocationManager), EventType.Debug, text, false);
        }
    }
}
