/*
 * Processes each new GPS coordinate, in a fixed order. It stores the coordinate and reports any
 * change in whether a location is available. It starts pending navigation once there is a fix and
 * refreshes the UI. When database track logging is on, it appends the point to the online track.
 * It then updates the dashboard and either advances navigation or shows the compass. Finally it
 * passes the location to the maps and to location sharing.
 */
using System;

using Eto.Forms;

using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;

using BelviVo.Native;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using SylaNor.Maps;
using SylaNor.Maps.Dashboard;


namespace BelviVo.Gps
{
    public partial class MyLocationManager
    {
        /// <summary>
        /// The method is async void, so callers cannot await it or observe its completion; the
        /// surrounding try catches and discards any exception thrown along the way.
        /// </summary>
        public async void Looooop(Coordinate newlocation)
        {
            try
            {
                Location = newlocation;
                Location.More.GpsName = _gps.Name;

                // The old flag is nullable, so it never equals the current boolean on the first
                // call; the hardware is therefore notified at least once, and the flag is non-null
                // from then on, which the Value read further down relies on.
                var bHasLocation = _hasLocation;
                bool hasloc = HasLocation;
                if (bHasLocation != hasloc)
                {
                    Hardware.OnLocationStateChanged();
                    _hasLocation = HasLocation;
                }

                // A Fix value of zero means no fix, so pending navigation waits until the receiver
                // reports a positive fix.
                if ((int)Location.More.Fix > 0 && _naviManager != null)
                {
                    await _naviManager.StartPendingNavigationAsync();
                }

                Run(RunLoopFlags.UpdateUI);

                if (QvxApp.Settings.Gps.TracklogSaveInDb)
                {
                    // Dropping the track when it reports it needs replacing, for example at a day
                    // change when one log per day is set, makes the block below fetch or create a
                    // fresh one.
                    if (TrackLog != null && TrackLog.Viewmodel.NeedNewOnlineTrack(QvxApp.Settings.Gps.NewTracklogEachDay))
                    {
                        TrackLog = null;
                    }

                    if (TrackLog == null)
                    {
                        var trackview = (ViewModel)QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.TrackView);
                        var lasttrack = (Track)trackview.GetOnlineTrack(QvxApp.Settings.Gps.TracklogPrefix, true);

                        TrackLog = new TrackEx(lasttrack, trackview);

                        // A Color1 of zero is taken as an unstyled track, so it gets the default
                        // tracklog style, is saved and is announced as new.
                        if (lasttrack.Color1 == 0)
                        {
                            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.TrackLog, lasttrack);
                            TrackLog.Save(false);
                            await QvxApp.CommandManager.UpdateAfterNew(new Selection(TrackLog), false);
                        }

                        if (QvxApp.Settings.Gps.TracklogShowInMap)
                        {
                            QvxApp.MapsManager.AddNew();

                            // With no active map instance the mark is skipped, but the track is
                            // still logged.
                            var addMarkTask = QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.AddMark(TrackLog);
                            if (addMarkTask != null)
                            {
                                await addMarkTask;
                            }
                        }
                    }

                    // A non-null result means the track changed, and only then are listeners
                    // notified.
                    if (TrackLog.AppendPoint(
                        Location, 
                        _nextIsFP, 
                        QvxApp.Settings.Gps.TracklogResolution, 
                        true, 
                        null) != null)
                    {
                        await QvxApp.CommandManager.UpdateAfterChange(new Selection(TrackLog),
                            null,
                            WhatsChanging.Track);
                    }

                    _nextIsFP = false;
                }
                else
                {
                    // While logging is off the flag stays set, so the first point appended after
                    // logging resumes is passed with it set, and it is cleared once a point has
                    // been appended.
                    _nextIsFP = true;
                }

                Dashboard.SetData(
                    DashElement.NaviCurrent, 
                    Location
                );

                Dashboard.SetData(
                    DashElement.GpsTrip, 
                    TrackLog
                );

                if (IsNavigating)
                {
                    _naviManager.SgX();
                }
                else
                {
                    Dashboard.SetData(
                        DashElement.Compass, 
                        Location, 
                        null, 
                        Dashboard.Parent.ViewDirection
                        );
                }

                // Without a location, only a map redraw is requested; the location is not pushed
                // to the maps, to sharing or to listeners.
                if (!_hasLocation.Value)
                {
                    QvxApp.MapsManager.NotifyRenderLoop(SylaNor.Maps.World.eRenderLoopFlags.Render);
                }
                else
                {
                    foreach (var mcwt in QvxApp.MapsManager)
                    {
                        mcwt._mapControlQvm3.MyLocation = Location;
                    }

                    QvxApp.LiveManager.SetShareLocation(Location);

                    NotifyLocationChanged();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Bit flags that may be combined with bitwise OR; here only UpdateUI is passed to Run.
        /// </summary>
        [Flags]
        private enum RunLoopFlags
        {
            None        = 0,
            NeedRecalc = 1,
            NeedReconnect = 2,
            NeedDevice = 4,



            UpdateUI = 0x0800,
            Stop = 0x1000,
            QuitApp = 0x2000,
        }
    }
}
