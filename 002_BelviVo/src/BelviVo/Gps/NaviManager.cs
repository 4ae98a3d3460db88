/*
 * Runs a turn-by-turn navigation session on top of a location manager. A destination mark becomes
 * a route copy with the current position prepended as its start; the copy is saved and activated,
 * and each accepted location is then fed to that route's navigator, whose status is shown on the
 * map dashboard. The methods share state through fields: _active is the running route,
 * _pendingDest is a destination waiting for a GPS fix, _originalDest is the picked mark hidden
 * while its copy is drawn, and _gobackRoute and _lostRoute hold further session state. A
 * destination set without a fix waits in _pendingDest until StartPendingNavigationAsync is called.
 * SgX is the per-location step and does nothing until a route is active. StopNavigation resets all
 * of this, along with the start button status.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using BelviVo.Native;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.World;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.Gps
{
    public class NaviManager
    {
        /// <summary>
        /// The mark the user picked as destination when it was not already a navigation route; only
        /// the first one of a session is kept, and it is hidden while the route copy is shown.
        /// </summary>
        IMarkEx _originalDest;
        IMarkEx _pendingDest;
        /// <summary>
        /// Reversed copy of the session's first route, built once in NavigateToAsync and used by
        /// GoBack until StopNavigation clears it.
        /// </summary>
        RouteEx? _gobackRoute;
        RouteEx? _active;
        /// <summary>
        /// Last LostRoute value seen by ProcessNaviStatus; only a change of it triggers
        /// Hardware.JY0 and a button update.
        /// </summary>
        bool _lostRoute = false;
        int _lastDistMeter = 0;
        MyLocationManager? _locationManagerValue;
        /// <summary>
        /// The getter asserts non-null because the constructor always sets the value.
        /// </summary>
        MyLocationManager _locationManager
        {
            get => _locationManagerValue!;
            set { _locationManagerValue = value; }
        }
        MapWindowDashboard _dashboard => (MapWindowDashboard)_locationManager.Dashboard;
        Coordinate? _location => _locationManager.Location;
        bool _busyRecalc = false;
        System.Threading.Timer? autozoomResetTimer;
        /// <summary>
        /// Map altitude saved when auto zoom takes over; 0 means auto zoom is not active, which
        /// AutoZoom, ResetAutoZoom and IsInAutoZoom all rely on.
        /// </summary>
        float _alt;

        public bool IsNavigating
        {
            get
            {
                // Also true while only waiting for a fix, so callers treat a pending destination
                // as a running session.
                if (_active == null) return _pendingDest != null;
                return true;
            }
        }
        public NaviManager(MyLocationManager locationManager)
        {
            _active = null;
            _locationManager = locationManager;
        }
        internal void Dispose()
        {
            // Ends the session only if its route has arrived, and leaves ask at its default, so
            // the stop question is shown.
            if (_active?.Navi.Status.Arrived ?? false) StopNavigation("");
        }
        /// <summary>
        /// A session whose route has arrived is over: it is cleared as a stop clears it, without
        /// the question, so the manager is as new for the next navigation.
        /// </summary>
        internal void InitIfNeeded()
        {
            if (_active?.Navi.Status.Arrived ?? false) StopNavigation("", false);
        }

        void ShowNaviInstructions(bool show)
        {
            _dashboard.ShowNaviInstructions = show;
            // The dashboard stays visible while either the GPS panel or the instructions are on.
            _dashboard.Hidden = !_dashboard.ShowGpsCurrent && !_dashboard.ShowNaviInstructions;
            // Registers Xgn as the popup handler of the instruction element, so it opens the
            // navigation menu.
            _dashboard.SetData(DashElement.NaviInstructions, new DashPopupDelegate(Xgn));
            QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.Render);
        }


        /// <summary>
        /// Builds the menu from the session state. During a session, whether active or pending, it
        /// offers properties, recalc, go back and stop, and all but stop need an active route.
        /// Without a session it offers one go-to item: for the selection if it can be navigated,
        /// otherwise for the cursor.
        /// </summary>
        public void Xgn(object o)
        {
            ContextMenuEx cm = new ContextMenuEx();

            if (_active != null || _pendingDest != null)
            {
                var stop_mi = new ButtonMenuItem(OnStopClick);
                stop_mi.Text = AppResources.NaviStop;

                var recalc_mi = new ButtonMenuItem(OnRecalcClick);
                recalc_mi.Text = AppResources.NaviRecalc;
                recalc_mi.Enabled = _active != null;

                var back_mi = new ButtonMenuItem(OnGoBackClick);
                back_mi.Text = AppResources.NaviGoBack;
                back_mi.Enabled = _active != null;

                var props_mi = new ButtonMenuItem(OnPropertiesClick)
                {
                    Text = AppResources.Properties + Wj.SJ0.Q903(135458),
                    Image = IconFactory.GetToolbarDynamicIcon(Wj.SJ0.Q903(28512), 0, 2)
                };
                props_mi.Enabled = _active != null;

                cm.Items.Add(new SeparatorMenuItem());
                cm.Items.Add(props_mi);
                cm.Items.Add(recalc_mi);
                cm.Items.Add(back_mi);
                cm.Items.Add(new SeparatorMenuItem());
                cm.Items.Add(stop_mi);
            }
            else if (QvxApp.CommandManager.Selection.CanNavigate)
            {
                cm.Items.Add(_locationManager.GotoSelectionCommand.CreateMenuItem());
            }
            else
            {
                cm.Items.Add(_locationManager.GotoCursorCommand.CreateMenuItem());
            }

            // The go-to cases yield exactly one item, which runs at once instead of showing a
            // menu; the session menu has six entries counting separators, so it is always shown.
            if (cm.Items.Count == 1)
            {
                cm.Items.First().Command.Execute(null); // if only one entry, execute it
                return;
            }
            cm.ShowItems(null);
        }

        void UpdateNaviButtonStatus()
        {
            // The status is set inside Application.Instance.Invoke so it runs on the UI thread.
            // Order matters: a pending destination or a lost route shows Preparing even when
            // _active is set, and Normal is left only when no session exists.
            Application.Instance.Invoke(() =>
            {
                if (_pendingDest != null)
                {
                    _locationManager.StartNaviCommand.Button.Status = StatusButton.eStatus.Preparing;
                    return;
                }
                if (_lostRoute)
                {
                    _locationManager.StartNaviCommand.Button.Status = StatusButton.eStatus.Preparing;
                    return;
                }
                if (_active != null)
                {
                    _locationManager.StartNaviCommand.Button.Status = StatusButton.eStatus.Active;
                    return;
                }
                _locationManager.StartNaviCommand.Button.Status = StatusButton.eStatus.Normal;
            });
        }

        /// <summary>
        /// Returns false only when the user cancels the question. With ask true, dest is
        /// dereferenced, so a route or pending destination must exist.
        /// </summary>
        internal bool StopNavigation(string gpxname = "", bool ask = true)
        {
            IMarkEx? dest = _active ?? _pendingDest;

            string stop = AppResources.NaviStop;
            if (ask && !Helper.MessageBoxShowOkCancel(stop + "\n" + dest!.Mark.Name + gpxname, stop, MessageBoxDefaultButton.OK))
                return false;

            // Restore the original dest
            //
            if (_originalDest != null)
            {
                _originalDest.Hidden = false;
                QvxApp.MapsManager.Active._mapControlQvm3.UpdateMark(_originalDest, LanraVia.Db.WhatsChanging.Position | LanraVia.Db.WhatsChanging.Hide);
                _originalDest = null;
            }

            // The active route copy is handed to Delete.POQ; this is skipped when dest is the
            // pending destination itself, so a mark that is only waiting for a fix is left alone.
            if (!DbExtensions.IsSame(dest, _pendingDest))
                _ = BelviVo.UI.Xplorer.Dialogs.Delete.POQ(dest, DeleteMode.Normal);

            ShowNaviInstructions(false);

            // Fields are cleared before UpdateNaviButtonStatus, so with all of them empty the
            // button ends as Normal.
            _active = null;
            _pendingDest = null;
            _gobackRoute = null;
            _lostRoute = false;
            UpdateNaviButtonStatus();

            // An empty uid means no route is recorded as active, as also set on arrival in
            // ProcessNaviStatus.
            QvxApp.Settings.Navi.ActiveRouteUid = "";

            // Passing a null status redraws the compass without navigation data.
            _dashboard.SetData(DashElement.Compass, _location, null, _dashboard.Parent!.ViewDirection);
            return true;
        }

        async Task RecalcRoute(bool auto_recalc)
        {
            // Guards against overlapping recalculations from auto recalc and the menu; the flag is
            // reset only after a normal return, and NavigateToAsync swallows its own exceptions.
            if (_busyRecalc == false)
            {
                _busyRecalc = true;
                // The recalc route goes through NavigateToAsync with auto_recalc as
                // auto_calculate. With true it is calculated and activated directly; with false it
                // takes the dialog path if it needs calculation, or is activated as is.
                RouteEx recalc = _active!.GetRecalcRoute(null!);

                await NavigateToAsync(recalc, auto_recalc);
                _busyRecalc = false;
            }
        }

        public async Task StartPendingNavigationAsync()
        {
            if (_pendingDest != null)
            {
                // NavigateToAsync clears _pendingDest first; if there is still no fix it calls
                // NavigateAfterFix, which stores the destination again.
                await NavigateToAsync(_pendingDest, true);
                UpdateNaviButtonStatus();
            }
        }

        /// <summary>
        /// When the status asks for an area width above 0 and auto zoom is off, the current
        /// altitude is saved and an area of that width around the map centre is shown. When the
        /// width is 0 again, a one-shot timer restores the altitude 2000 ms later. Example: width
        /// 500 with _alt 0 saves, say, 1200 and zooms in; a later width 0 makes ResetAutoZoom set
        /// 1200 back after 2 s.
        /// </summary>
        void AutoZoom(NaviStatus navistatus)
        {
            if (navistatus.AutozoomAreaWidth > 0)
            {
                if (_alt != 0)
                    return;

                _alt = QvxApp.MapsManager.ActiveInstance._mapControlQvm3.AltWorld;
                var area = new LocationArea(QvxApp.MapsManager.ActiveInstance._mapControlQvm3.Center, navistatus.AutozoomAreaWidth);
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.CurrentVisibleMapDetail = area;
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.UpdateMark(_active, LanraVia.Db.WhatsChanging.DefaultStyle);

                if (autozoomResetTimer != null)
                    autozoomResetTimer.Dispose();
            }
            else if (_alt != 0)
                autozoomResetTimer = new System.Threading.Timer(ResetAutoZoom, null, 2000, System.Threading.Timeout.Infinite);
        }
        /// <summary>
        /// Runs as a System.Threading.Timer callback on a thread-pool thread. Setting _alt to 0
        /// lets the next zoom request save a fresh altitude.
        /// </summary>
        void ResetAutoZoom(object? _)
        {
            if (_alt != 0)
            {
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.AltWorld = _alt;
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.UpdateMark(_active, LanraVia.Db.WhatsChanging.DefaultStyle);
            }
            _alt = 0;
            autozoomResetTimer!.Dispose();
        }

        /// <summary>
        /// Picks the session's _gobackRoute, or else a reversed copy of the track log named
        /// NaviTrackBack. The request is refused if no route is found, if the route is empty, or if
        /// its last waypoint is under 100 m from here. Example: an end point 80 m away shows
        /// NaviBackStillAtStart.
        /// </summary>
        void GoBack()
        {
            // We got lost
            //
            if (_active!.Navi.Status.IsBusy)
                return;

            // The same flag is set on every back route below, so going back from a back route is
            // refused.
            if (HelperX.IsFlagSet(_active.Mark.Flags, 16777216))  //=1<<24)       // it was already a backroute?
            {
                Helper.Message(AppResources.NaviBackAlready, Eto.Forms.MessageBoxType.Information);
                return;
            }

            RouteEx? recalc = null;
            if (IsNavigating && _gobackRoute != null)
            {
                recalc = _gobackRoute;
            }
            else if (_locationManager.TrackLog != null)
            {
                recalc = (RouteEx)new RouteEx(_locationManager.TrackLog.Mark, _locationManager.TrackLog.Viewmodel, 0, 0, "", null).GetBackRoute(true);
                recalc.Destination = AppResources.NaviTrackBack;
            }

            // The last waypoint of the back route is its end, which is compared with the current
            // location.
            if (recalc == null || recalc.RWPs.Count == 0
                || Calculations.CalcDistanceMeter(recalc.RWPs[recalc.RWPs.Count - 1].Coordinate, _location) < 100)
            {
                Helper.Message(AppResources.NaviBackStillAtStart, Eto.Forms.MessageBoxType.Information);
                return;
            }

            recalc.Mark.Flags |= 16777216;
            // Not awaited; NavigateToAsync catches its own exceptions, and false means a route
            // that still needs calculation takes the dialog path.
            _ = NavigateToAsync(recalc, false);
        }

        /// <summary>
        /// A different previous route is handed to Delete.POQ before being replaced. The original
        /// destination is hidden so only the route copy is drawn, the navigator is primed with the
        /// current location, and the route's relative UID is stored in ActiveRouteUid.
        /// </summary>
        internal async void ActivateRoute(RouteEx active)
        {
            if (_active != null && !DbExtensions.IsSame(_active, active))
                await BelviVo.UI.Xplorer.Dialogs.Delete.POQ(_active, DeleteMode.Normal);

            if (_originalDest != null)
            {
                _originalDest.Hidden = true;
                QvxApp.MapsManager.Active._mapControlQvm3.UpdateMark(_originalDest, LanraVia.Db.WhatsChanging.Position | LanraVia.Db.WhatsChanging.Hide);
            }

            _active = active;

            await QvxApp.MapsManager.Active._mapControlQvm3.AddMark(_active);

            ShowNaviInstructions(true);

            if (_location != null)
            {
                var status = _active.Navi.ProcessNewLocation(_location);  // to initialize things!
                ProcessNaviStatus(status);
            }

            UpdateNaviButtonStatus();

            QvxApp.Settings.Navi.ActiveRouteUid = LanraVia.Db.UID.Create(_active).ToStringRelativePath(QvxApp.DatabaseFactory);
        }

        public void NavigateAfterFix(IMarkEx dest)
        {
            // Stored so that StartPendingNavigationAsync can start the route once a fix arrives.
            _pendingDest = dest;

            // Starts the GPS so that a fix can arrive.
            _locationManager.StartGps();

            _dashboard.SetData(DashElement.NaviInstructions, AppResources.NaviWaitingFix + ": " + dest.Mark.Name);
            UpdateNaviButtonStatus();

            ShowNaviInstructions(true);
        }

        /// <summary>
        /// A route carrying flag 4096 is reused as it is, and _originalDest is cleared. Any other
        /// mark becomes a new route, either a clone if it is a route or one built from the current
        /// profile settings. A route with no points stops with a message, and without a location
        /// the call falls back to NavigateAfterFix. Any exception is swallowed, so callers always
        /// see normal completion.
        /// </summary>
        public async Task NavigateToAsync(IMarkEx dest, bool auto_calculate = false)
        {
            RouteEx? active;

            try
            {
                // Cleared first, so a destination that started a route no longer counts as
                // waiting.
                _pendingDest = null;

                if (HelperX.IsFlagSet(dest.Mark.Flags, 4096))
                {
                    _originalDest = null;
                    active = dest as RouteEx;
                }
                else
                {
                    if (_originalDest == null)
                        _originalDest = dest;

                    active = dest is RouteEx ? ((RouteEx)dest).Clone : new RouteEx(dest.Mark, dest.Viewmodel, QvxApp.Settings.Navi.ProfileFlags,
                           (int)QvxApp.Settings.Navi.ProfileMoreOptions, QvxApp.Settings.Navi.RouterDb,
                           QvxApp.Settings.Navi.Truck);
                }

                if (active!.PointsCount == 0)
                {
                    Helper.Message(Wj.SJ0.Q903(181168) + AppResources.MessNoPointsNav, Eto.Forms.MessageBoxType.Information);
                    return;
                }

                if (!_locationManager.HasLocation)
                {
                    NavigateAfterFix(dest);
                    return;
                }

                var start = new RouteWaypoint();
                start.Name = Wj.SJ0.Q903(12420);
                start.Coordinate = _location;
                start.Datetime = DateTime.UtcNow;
                start.Visible = true;

                // Called before the start waypoint is inserted, so afterwards index 0 is always
                // the current position.
                active.ModifyStartIfAlreadyHalfway(dest, _location, true);
                active.RWPs.Insert(0, start);
                active.SetStartInstruction();

                // Built only once per session, before any calculation, and kept until
                // StopNavigation.
                if (_gobackRoute == null)
                {
                    _gobackRoute = (RouteEx)active.CloneReverted();
                    _gobackRoute.RWPs.RemoveAt(0);
                }

                await QvxApp.DatabaseFactory.CheckStandardDbAndTable(active, DefaultDbs.DbType.Navi, DefaultDbs.GetTable(DefaultDbs.TableType.NaviRoutes));

                // Any existing copy of the prefix is stripped from the name before the prefix is
                // prepended, so navigating to a navigation route does not stack it.
                active.Mark.Name = Wj.SJ0.Q903(181214) + dest.Mark.Name.Replace(Wj.SJ0.Q903(181214), "");
                // The flag 4096 lets later calls to NavigateToAsync recognise this route as a navigation
                // route.
                active.Mark.Flags |= 4096;
                DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.NaviRoute, active.Mark);

                if (auto_calculate)
                {
                    NaviStatus status = await active.CalculateAsync(ReportProgress, false);
                    // Only a successful calculation is saved and activated; a failed one leaves no
                    // active route.
                    if (status.ResultOk)
                    {
                        await active.Save(true);
                        // ActivateRoute is async void and not awaited, so this method can return
                        // before activation finishes.
                        ActivateRoute(active);
                    }
                }
                else if (active.NeedRecalc)
                {
                    string info = ": " + string.Format(AppResources.NaviStartHint, _locationManager.ActiveGpsName) + ": ";
                    // The detail dialog activates the route once it is ready and then shows its
                    // details.
                    Info(active, info, Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33556343)), true);
                }
                else
                {
                    await active.Save(true);
                    ActivateRoute(active);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Gates SgX. A location counts only with an active, non-busy route and a usable fix moving
        /// at 0.1 or more. A route with a successful result also needs directions and a track.
        /// </summary>
        bool AcceptNewLocation
        {
            get
            {
                // no navigation running
                //
                if (_active == null)
                    return false;

                // not valid yet, some fields are still empty
                //
                if (_active.Navi.Status.IsBusy)
                    return false;

                if (_active.Navi.Status.ResultOk)
                {
                    if (_active.Navi.ResultDirectons.Count == 0)
                        return false;

                    // no track received here, points to navigate
                    //
                    if (_active.Navi.ResultTrack.Count == 0)
                        return false;
                }

                // _location is dereferenced here, so a location must exist once a route is active.
                if (!_location!.IsOk)
                    return false;

                if (_location.Speed < 0.1) // if we don't accept everything, we accept it endless, nothing happens, but power
                    return false;


                return true;
            }
        }

        public async Task SgX()
        {
            if (!AcceptNewLocation)
                return;

            // ProcessNewLocation gives the status that ProcessNaviStatus then displays.
            NaviStatus status = _active!.Navi.ProcessNewLocation(_location);
            ProcessNaviStatus(status);

            // Recalculation runs only when the route is lost, auto recalc is on, and the route had
            // a successful result.
            if (status.LostRoute && QvxApp.Settings.Navi.AutoRecalc && status.ResultOk)
                await RecalcRoute(true);

            if (QvxApp.Settings.Navi.AutoZoom)
                // auto zoom
                AutoZoom(status);
        }

        void ProcessNaviStatus(NaviStatus nav)
        {
            // Dump navi
            //
            if (!nav.Equals(_active?.Navi.Status))
                return;

            if (nav.Arrived)
                QvxApp.Settings.Navi.ActiveRouteUid = "";

            // The instruction texts are replaced with the lost-route message, and Blabla repeats
            // the direction text.
            if (nav.LostRoute)
            {
                nav.Symbol = eManeuver.NoneUnknown;
                nav.NextInfo2 = LanraVia.Localization.AppResources.NaviMessRouteLost;
                nav.NextInfo3 = "";
                nav.DestDistanceText = string.Empty;
                nav.DestArrivalText = string.Empty;
                if (QvxApp.Settings.Navi.AutoRecalc)
                    nav.NextDirectionText = AppResources.NaviMessRecalc;
                else
                    nav.NextDirectionText = AppResources.NaviMessRouteNeedRecalc;
                nav.Blabla = nav.NextDirectionText;
            }

            if (nav.LostRoute != _lostRoute)
            {
                Hardware.JY0();
                _lostRoute = nav.LostRoute;
                UpdateNaviButtonStatus();
            }

            // Hardware.JY0 is also called when the next maneuver is under 30 s away and speed
            // exceeds 5.
            if (nav.NextSeconds < 30 && _location!.Speed > 5)
                Hardware.JY0();

            // The instructions are still shown without a good fix, but with a no-position note.
            if (!_location!.IsOk)
                nav.NextInfo2 = AppResources.TextNoGpsPosition;

            _dashboard.SetData(DashElement.NaviInstructions, nav, _location!);
            _dashboard.SetData(DashElement.Compass, _location, nav, _dashboard.Parent!.ViewDirection);
        }

        /// <summary>
        /// True only while an altitude is saved by AutoZoom.
        /// </summary>
        internal bool IsInAutoZoom => _alt > 0;

        /// <summary>
        /// Matches the progress callback of CalculateAsync; it always returns true and shows each
        /// message in the instruction element.
        /// </summary>
        bool ReportProgress(string message, eReportStatus status = eReportStatus.InWork, int figure = 0)
        {
            _dashboard.SetData(DashElement.NaviInstructions, message);
            QvxApp.MapsManager.NotifyRenderLoop(eRenderLoopFlags.Render);
            return true;
        }

        /// <summary>
        /// Opens the detail dialog for the route with a map preview. When it is ready, the first
        /// item of the selection is activated, and its details are shown if closeonsuccess is true.
        /// </summary>
        void Info(RouteEx routeex, string infomessage, Type selectedtab, bool closeonsuccess)
        {
            Action<Selection> onready = s =>
            {
                ActivateRoute(s.MarkExFirstItem as RouteEx);
                if (closeonsuccess)
                {
                    QvxApp.XplorerManager.InfoDialogs.ShowDetails(s.MarkExFirstItem);
                }
            };
            QvxApp.XplorerManager.InfoDialogs.CreateDetail(routeex, onready, infomessage, selectedtab, null, null).ShowPreviewInMap();
        }


        /// <summary>
        /// Gives the next bearing of the active route in degrees, or 0 without a route.
        /// </summary>
        internal float Bgm()
        {
            if (_active != null)
                return (float)_active.Navi.Status.NextBearingDegree;

            return 0;
        }

        void OnStopClick(object sender, EventArgs e)
        {
            StopNavigation("");
        }

        /// <summary>
        /// A manual recalc passes false, so a route that still needs calculation takes the dialog
        /// path instead of being calculated at once.
        /// </summary>
        async void OnRecalcClick(object sender, EventArgs e)
        {
            await RecalcRoute(false);
        }

        void OnGoBackClick(object sender, EventArgs e)
        {
            GoBack();
        }

        void OnPropertiesClick(object sender, EventArgs e)
        {
            Info(_active!, Wj.SJ0.Q903(135488), Type.GetTypeFromHandle(Wj.GJG.RP9YtD(33556365)), false);
        }

    }
}
