/*
 * Keeps the active map turned and centred on the current GPS fix, builds the GPS and navigation
 * commands, and starts and stops the GPS device. UpdateData reads Location and the GPS settings,
 * then sets the map's view direction and centre. CreateCommands must run before
 * RegisterStatusButtons, the menus or ToggleAutocenter, because they read the command properties
 * it fills. StartGps and Stop share _gps, _isRunning and TrackLog with the rest of the class, and
 * both end by refreshing commands and the position UI.
 */
using Eto.Forms;
using Microsoft.Win32;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Gps;
using LanraVia.Localization;
using LanraVia.Navi;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AllowedFeature = Wj.Qjd;


namespace BelviVo.Gps
{
    public partial class MyLocationManager
    {
        /// <summary>
        /// Reports false while no NaviManager exists, so the check never creates one.
        /// </summary>
        private bool IsNavigating { get { if (_naviManager != null) return _naviManager.IsNavigating; else return false; } }

        /// <summary>
        /// Creates the NaviManager on first read and calls InitIfNeeded on every read, so each
        /// caller gets an initialised instance.
        /// </summary>
        private NaviManager NaviManagerCreate
        {
            get
            {
                if (_naviManager == null)
                    _naviManager = new NaviManager(this);

				_naviManager?.InitIfNeeded();

                return _naviManager;
            }
        }

        private void UpdateData()
        {
            try
            {
                // Without a fix or an active map there is nothing to orient or centre, so the
                // update ends here with the map untouched.
                if (!(Location != null && QvxApp.MapsManager.ActiveInstance != null))
                {
                    return;
                }

                var activeMcm = QvxApp.MapsManager.ActiveInstance;

                // Any orientation other than TravelDir or User leaves the view direction at 0.
                float f = 0;
                if (QvxApp.Settings.Gps.MapOrientation == MapOrientation.TravelDir)
                {
                    f = (float)Location.Course;
                }
                else if (QvxApp.Settings.Gps.MapOrientation == MapOrientation.User)
                {
                    f = _naviManager.Bgm();
                }
                // The cast drops the fraction, so a course of 123.9 becomes a view direction of
                // 123.
                activeMcm._mapControlQvm3.ViewDirection = (int)f;

                LocationArea bbox = activeMcm._mapControlQvm3.CurrentVisibleMapDetail;
                Coordinate pos;
                // In Vehicle mode the centre is computed from the fix, its course and the visible
                // area; in any other mode the fix itself is the centre.
                if (QvxApp.Settings.Gps.MapCenter == MapCenter.Vehicle)
                {
                    pos = CenterAheadOfLocation(Location, Location.Course, bbox);
                }
                else
                {
                    pos = Location;
                }

                // During navigation with auto zoom the map follows every fix; otherwise it moves
                // only when the fix has drifted far enough from the current centre.
                if (IsNavigating && _naviManager.IsInAutoZoom)
                {
                    activeMcm._mapControlQvm3.Center = pos;
                }
                else
                {
                    double distmeters = activeMcm._mapControlQvm3.Center.DistanceTo(pos);
                    // The drift is a percentage of the visible width: with a width of 2000 and a
                    // distance of 150 the value is 7.5 and the map recentres, while a distance of
                    // 80 gives 4 and the map stays.
                    double dpperc = distmeters / bbox.GetWidth() * 100.0;
                    if (dpperc > 5)
                    {
                        //more than 5% more -> start autocenter...
                        activeMcm._mapControlQvm3.Center = pos;
                    }
                }

                // A successful update resets the manual-drag time to the default DateTime; any
                // exception in the method is swallowed, so a failed update changes nothing
                // further.
                _lastManualDragged = new DateTime(); //reset
                Log("UpdateData");
            }
            catch { }
        }

        /// <summary>
        /// Attaches four commands to the status bar; the properties must already be set by
        /// CreateCommands.
        /// </summary>
        public void RegisterStatusButtons()
        {
            List<StatusButtonEx> StatusButtons = new List<StatusButtonEx>() { StartNaviCommand, GpsOnlineCommand, CenterLocatonCommand, MOBCommand };
            foreach (var oneButton in StatusButtons)
                oneButton.Parent = QvxApp.StatusBar;
        }

        /// <summary>
        /// Each block builds one StatusButtonEx around its execute handler, with its text, optional
        /// shortcut, icon and toolbar group, and the feature that must be allowed for it. The two
        /// info commands set no Allowed value.
        /// </summary>
        private void CreateCommands()
        {
            {
                MyLocationManager manager = this;

                StatusButtonEx cmd = new StatusButtonEx(StopGpsCommand_Execute);
                cmd.Text = AppResources.GpsMenuStopText;
                cmd.Allowed = AllowedFeature.Navi;
                manager.StopGpsCommand = cmd;
            }

            {
                MyLocationManager locationDevice = this;

                StatusButtonEx cmd = new StatusButtonEx(GpsOnlineCommand_Execute);
                cmd.Text = QvLoc.Resources.Resources7.r0897;
                cmd.ToolTip = QvLoc.Resources.Resources7.r0897;
                cmd.Shortcut = Keys.F4;
                cmd.Image = IconFactory.SatelliteIcon(0, 2);
                cmd.ToolbarGroup = "Action";
                cmd.Allowed = AllowedFeature.GpsOnline;
                locationDevice.GpsOnlineCommand = cmd;
            }

            {
                MyLocationManager manager = this;

                StatusButtonEx cmd = new StatusButtonEx(MOBCommand_Execute);
                cmd.Text = AppResources.TextMarkPingShort + " (DITS_M_P2X)";
                cmd.ToolTip = QvLoc.Resources.Resources7.r1591;
                cmd.Shortcut = Keys.F6;
                cmd.Image = IconFactory.P2geryIcon(0, 2);
                cmd.ToolbarGroup = "Action";
                cmd.Allowed = AllowedFeature.GpsOnline;
                manager.MOBCommand = cmd;
            }

            {
                MyLocationManager manager = this;

                StatusButtonEx cmd = new StatusButtonEx(CenterLocatonCommand_Execute);
                cmd.Text = QvLoc.Resources.Resources7.r0113;
                cmd.Image = IconFactory.LocatorCenteringIcon(0, 2);
                cmd.ToolbarGroup = "Action";
                cmd.Allowed = AllowedFeature.GpsOnline;
                manager.CenterLocatonCommand = cmd;
            }

            {
                MyLocationManager manager = this;
                StatusButtonEx cmd = new StatusButtonEx(GpsInfosCommand_Execute);
                cmd.Text = AppResources.GpsMenuDeviceText + "...";

                cmd.Image = IconFactory.InformationIcon(0, 2);
                manager.GpsInfosCommand = cmd;
            }

            {
                MyLocationManager manager = this;
                StatusButtonEx cmd = new StatusButtonEx(ActivelogInfoCommand_Execute);
                cmd.Text = AppResources.GpsMenuDeviceText + AppResources.GpsMenuActiveLogSubMenu + "...";

                cmd.Image = IconFactory.InformationIcon(0, 2);
                // Starts disabled; ShowGpsContextMenu enables it whenever a track log exists.
                cmd.Enabled = false;
                manager.ActivelogInfoCommand = cmd;
            }

            {
                MyLocationManager manager = this;

                StatusButtonEx cmd = new StatusButtonEx(StartNaviCommand_Execute);
                cmd.Text = QvLoc.Resources.Resources7.r0488;

                cmd.Image = IconFactory.NavigationIcon(0, 2);
                cmd.ToolbarGroup = "Action";
                cmd.Allowed = AllowedFeature.Navi;
                manager.StartNaviCommand = cmd;
            }

            {
                MyLocationManager manager = this;

                StatusButtonEx cmd = new StatusButtonEx(GotoCursorCommand_Execute);
                cmd.Text = AppResources.TextGotoCursor;
                cmd.Image = IconFactory.NavigationIcon(0, 2);
                cmd.Allowed = AllowedFeature.Navi;
                manager.GotoCursorCommand = cmd;
            }

            {
                MyLocationManager manager = this;
                StatusButtonEx cmd = new StatusButtonEx(GotoSelectionCommand_Execute);
                cmd.Text = AppResources.TextGotoSelection;
                cmd.Image = IconFactory.NavigationIcon(0, 2);
                cmd.Allowed = AllowedFeature.Navi;
                manager.GotoSelectionCommand = cmd;
            }

            {
                MyLocationManager manager = this;

                StatusButtonEx cmd = new StatusButtonEx(ToggleAutocenterCommand_Execute);
                cmd.Text = AppResources.TextToggleAutoCenter;
                cmd.Allowed = AllowedFeature.GpsOnline;
                manager.ToggleAutocenterCommand = cmd;
            }
        }

        /// <summary>
        /// Only the goto-selection command is touched: it is enabled when CanGoto accepts the
        /// selection, and its text is reset.
        /// </summary>
        public void UpdateActivelogInfoCommandStatus(Selection selection)
        {
            bool selectionavailable = CanGoto(selection);
            this.GotoSelectionCommand.Enabled = selectionavailable;
            this.GotoSelectionCommand.Text = AppResources.TextGotoSelection;
        }

        /// <summary>
        /// Switching auto-centre off just clears the setting; switching it on also runs the centre
        /// command, so the map jumps to the fix at once.
        /// </summary>
        private void ToggleAutocenter()
        {
            var gpsset = QvxApp.Settings.Gps;
            if (gpsset.AutoCenterLocation)
            {
                gpsset.AutoCenterLocation = false;
                return;
            }
            gpsset.AutoCenterLocation = true;
            CenterLocatonCommand.Execute();
        }

        /// <summary>
        /// Returns true after showing a message for the first failed check: no GPS object, device
        /// not running, no fix, or an invalid fix. Returns false only when all four pass.
        /// </summary>
        private bool CannotNavigate()
        {
            if (_gps == null)
            {
                MessageBox.Show(AppResources.TextGpsIsNotRunning, MessageBoxType.Information);
                return true;
            }

            if (!IsDeviceState(_gps, GpsDeviceState.Running))
            {
                MessageBox.Show(AppResources.TextCouldNotAccessGPSDevice, MessageBoxType.Information);
                return true;
            }
            if (Location == null)
            {
                MessageBox.Show(AppResources.TextNoGpsPosition, MessageBoxType.Information);
                return true;
            }
            if (!IsGpsLocationValid(Location))
            {
                MessageBox.Show(AppResources.TextNoGpsPosition, MessageBoxType.Information);
                return true;
            }
            return false;
        }

        private void UpdateCommandsOnUiThread()
        {
            // Marshals UpdateCommands onto the UI thread so it can be called from the GPS loop's
            // thread.
            Application.Instance.Invoke(new Action(UpdateCommands));
        }

        /// <summary>
        /// While GPS is not running, a click starts the loop with the device and UI flags; once
        /// running, it opens the GPS menu.
        /// </summary>
        private void GpsStatusButton_Click(object sender, EventArgs e)
        {
            if (!_isRunning)
            {
                RunLoop(MyLocationManager.RunLoopFlags.NeedDevice | MyLocationManager.RunLoopFlags.UpdateUI);
                return;
            }
            ShowGpsContextMenu(null);
        }

        private void CenterLocatonButton_EventHandler(object tag)
        {
            // The tag must be a string, or the cast throws; a tag matching none of the branches
            // does nothing.
            string currtag = (string)tag;
            if (currtag == "ZoomIn")
            {
                QvxApp.MapsManager.Active._mapControlQvm3.Zoom = 1003f;
            }
            else if (currtag == "ZoomOut")
            {
                QvxApp.MapsManager.Active._mapControlQvm3.Zoom = 997f;
            }
            else if (currtag == "CenterLocation")
            {
                QvxApp.MyLocationManager.CenterLocatonCommand.Execute();
            }
            else if (currtag == "MOB")
            {
                QvxApp.MyLocationManager.MOBCommand.Execute();
            }
            else if (currtag == "Menu")
            {
                ContextMenuEx contextMenu = new ContextMenuEx();
                contextMenu.Items.Add(QvxApp.MainWindow.ProjectManagerCheckButton, 0);
                contextMenu.Items.Add(QvxApp.MainWindow.SearchCheckButton, 0);
                contextMenu.Items.Add(new SeparatorMenuItem());
                contextMenu.Items.Add((Command)QvxApp.MainWindow.SettingsCommand, 0);
                contextMenu.Items.Add(Touchscreenmode.TouchscreenmodeCommand, 0);
                contextMenu.ShowItems(null);
            }
        }

        /// <summary>
        /// Enabled states are recomputed on each opening, so the info entries reflect whether a
        /// track log and a device exist right now.
        /// </summary>
        private void ShowGpsContextMenu(object sender)
        {
            ActivelogInfoCommand.Enabled = TrackLog != null;
            this.GpsInfosCommand.Enabled = _gps != null;

            ContextMenuEx ctxMenu = new ContextMenuEx();

            ctxMenu.Items.Add(GpsInfosCommand, 0);
            ctxMenu.Items.Add(ActivelogInfoCommand, 0);
            ctxMenu.Items.Add(new SeparatorMenuItem());

            ctxMenu.Items.Add(MOBCommand, 0);
            ctxMenu.Items.Add(CenterLocatonCommand, 0);
            ctxMenu.Items.Add(new SeparatorMenuItem());

            ctxMenu.Items.Add(StopGpsCommand, 0);
            ctxMenu.Items.Add(new SeparatorMenuItem());

            ctxMenu.Items.Add(Touchscreenmode.TouchscreenmodeCommand, 0);
            ctxMenu.ShowItems(null);
        }

        /// <summary>
        /// Event handlers must return void, so this wraps the awaitable Stop.
        /// </summary>
        private async void StopCommand_Click(object sender, EventArgs e)
        {
            await Stop();
        }

        /// <summary>
        /// Runs the checks only for their messages; the result is discarded.
        /// </summary>
        private void RefreshLocation_Click(object sender, EventArgs e)
        {
            UpdateData();
            CannotNavigate();
        }

        private void ShowGpsInfo(Object s, EventArgs e)
        {
            QvxApp.XplorerManager.InfoDialogs.CreateDetail(new GpsDeviceEx(_gps), null, null, null, null, null);
        }

        private void ViewActiveLogInfos(Object o, EventArgs e)
        {
            QvxApp.XplorerManager.InfoDialogs.CreateDetail(TrackLog, null, null, null, null, null);
        }

        private void StartNavi_Click(Object s, EventArgs e)
        {
            NaviManagerCreate.Xgn(null);
        }

        /// <summary>
        /// CreateGps prepares _gps, which is started with the COM port, baud rate and read timeout
        /// from the settings. Any exception clears _gps and _isRunning and shows an error. The
        /// finally block refreshes commands and position UI on both paths. If _gps is null, Start
        /// is skipped but the loop still runs.
        /// </summary>
        internal async void StartGps()
        {
            CreateGps();

            try
            {
                _gps?.Start(QvxApp.Settings.Gps.ManualComPort, QvxApp.Settings.Gps.ManualComBaud, (int)QvxApp.Settings.Gps.GpsReadtimeout);
                RunLoop(MyLocationManager.RunLoopFlags.NeedDevice | MyLocationManager.RunLoopFlags.UpdateUI);

                // Subscribes only after a successful start; Stop unsubscribes only while _gps
                // exists, which keeps the two matched.
                SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            }
            catch
            {
                _gps = null;
                _isRunning = false;
                MessageBox.Show(AppResources.TextCouldNotAccessGPSDevice, MessageBoxType.Error);
                return;
            }
            finally
            {
                UpdateCommands();
                UpdatePositionUI();
            }
        }

        /// <summary>
        /// Suspend and Resume toggle the suspended state; other power modes are ignored.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                SetSuspended(true);
            }
            else if (e.Mode == PowerModes.Resume)
            {
                SetSuspended(false);
            }

        }

        /// <summary>
        /// Stops and disposes the device if one exists, then clears _gps and TrackLog in every
        /// case, so a second call only refreshes the UI.
        /// </summary>
        internal async Task Stop()
        {
            if (_gps != null)
            {
                SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;

                _isRunning = false;
                _gps.Stop();
                _gps.Dispose();
            }
            _gps = null;
            TrackLog = null;
            UpdateCommands();
            UpdatePositionUI();
        }
    }
}
