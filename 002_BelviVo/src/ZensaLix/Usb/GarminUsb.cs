/*
 * Bridges a Garmin GPS on USB, driven through the GarXface library, to the application's GPS and
 * external-data interfaces. It does three things: it probes the unit for its protocols, it moves
 * waypoints, routes and tracks in both directions, and it streams live position data. All of these
 * share one lazily opened connection (_garmin and _usb) through OpenGarmin and CloseGarmin. A
 * transfer pauses the streaming loop with _paused and PVTdataOn before it uses the link.
 * Afterwards it resumes streaming when online, or closes the connection when not.
 * CheckCapabilities should run before any transfer, because the Capabilities flags and the
 * protocol data it fills gate what Receive and Send do and how names are cased.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GarXface.Devices;
using GarXface.Math;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Gps;
using BelviVo;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace ZensaLix.Usb
{
    /// <summary>
    /// Access methods of a Garmin gps leveraging the GarXface library
    /// </summary>
    public class GarminUsb : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        #region IGpsDataProvider

        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;

        /// <summary>
        /// Stays at the enum's default until CheckGarminUsb ORs in flags, and only for devices
        /// whose type is Garmin.
        /// </summary>
        public Capabilities Capabilities { get;  private set; }
        public GpsDeviceLimits Limits { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }

        /// <summary>
        /// Reports the device's Name rather than its Source; values assigned to the setter are
        /// discarded.
        /// </summary>
        public string Source
        {
            get { return _device.Name; }
            set { ;}
        }

        /// <summary>
        /// Returns null for every selection, so callers get no control object from this provider.
        /// </summary>
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        #endregion

        #region IExternalDataProvider

        public ViewModel DataAsTempViewmodel { get; set; }

        /// <summary>
        /// Runs the whole download on a pool thread and returns every waypoint, route and track the
        /// unit sent, in that order. If OpenGarmin returns false, the list comes back empty.
        /// </summary>
        public async Task<List<IMarkEx>> Receive()
        {
            return await Task.Run(() =>
                {
                    var marks = new List<IMarkEx>();

                    try
                    {
                        if (OpenGarmin())
                        {
                            // While online, the PVT loop shares _garmin, so it is held on _paused
                            // and streaming is switched off before any bulk transfer uses the
                            // link.
                            if (_gpsOnlineActive)
                            {
                                _paused = true;
                                _garmin.PVTdataOn = false;
                            }

                            // Each kind is fetched only if CheckGarminUsb found the matching
                            // protocol; otherwise that kind is silently left out of the result.
                            if (Capabilities.HasFlag(Capabilities.ReceiveWaypoints))
                            {
                                _garmin.RxWaypoints();

                                foreach (GarXface.Waypoint wp in _garmin.Waypoints)
                                    marks.Add(ToQvxWaypoint(wp));
                            }

                            if (Capabilities.HasFlag(Capabilities.ReceiveRoutes))
                            {
                                _garmin.RxRoutes();

                                foreach (GarXface.Route rt in _garmin.Routes)
                                    marks.Add(ToQvxRoute(rt));
                            }

                            if (Capabilities.HasFlag(Capabilities.ReceiveTracks))
                            {
                                _garmin.RxTrackLogs();

                                foreach (GarXface.TrackLog tr in _garmin.TrackLogs)
                                    marks.Add(ToQvxTrack(tr));
                            }

                            // Puts the connection back in its previous mode: streaming resumes
                            // when online, otherwise the link opened for this transfer is closed.
                            if (_gpsOnlineActive)
                            {
                                _paused = false;
                                _garmin.PVTdataOn = true;
                            }
                            else
                            {
                                CloseGarmin();
                            }
                          }

                          return marks;
                    }
                    catch (Exception e)
                    {
                        // Undoes the pause or closes the link first, then rethrows, so the caller
                        // still sees the original error.
                        RestoreAfterFailedTransfer();
                        throw;
                    }
                });


        }

        /// <summary>
        /// Uploads the given marks on a pool thread, grouped by Datatype. Marks of a kind the unit
        /// does not accept are skipped without error, and the connection mode is handled as in
        /// Receive.
        /// </summary>
        public async Task Send(List<IMarkEx> marks)
        {
            await Task.Run(() =>
            {
                try
                {
                    if (OpenGarmin())
                    {
                        if (_gpsOnlineActive)
                        {
                            _paused = true;
                            _garmin.PVTdataOn = false;
                        }

                        // Only marks whose Mark is a Waypoint convert cleanly here;
                        // ToGarminWaypoint reads the Coordinate and the Symbol through interface
                        // casts.
                        if (Capabilities.HasFlag(Capabilities.SendWaypoints))
                        {
                            _garmin.Waypoints.Clear();

                            foreach (IMarkEx wpx in marks.Where(m => m.Datatype == eDatatypes.Waypoint))
                            {
                                // Items are appended to the library's collections and the whole
                                // collection is transmitted, so each collection is emptied first
                                // and only this selection is sent.
                                _garmin.Waypoints.Add(ToGarminWaypoint(wpx.Mark as Waypoint));
                            }

                            // Nothing is transmitted for a kind with no marks, so the device is
                            // not sent an empty list.
                            if (_garmin.Waypoints.Count > 0)
                            {
                                _garmin.TxWaypoints();
                            }
                        }

                        if (Capabilities.HasFlag(Capabilities.SendRoutes))
                        {
                            _garmin.Routes.Clear();

                            // Marks with the Route datatype are cast to RouteEx, and each route's
                            // waypoints travel inside its GarXface.Route.
                            foreach (RouteEx rt in marks.Where(m => m.Datatype == eDatatypes.Route)
                                .Select(m => m as RouteEx))
                            {
                                _garmin.Routes.Add(ToGarminRoute(rt));
                            }

                            if (_garmin.Routes.Count > 0)
                            {
                                _garmin.TxRoutes();
                            }
                        }

                        if (Capabilities.HasFlag(Capabilities.SendTracks))
                        {
                            _garmin.TrackLogs.Clear();

                            foreach (TrackEx tr in marks.Where(m => m.Datatype == eDatatypes.Track)
                                .Select(m => m as TrackEx))
                            {
                                _garmin.TrackLogs.Add(ToGarminTrackLog(tr));
                            }

                            if (_garmin.TrackLogs.Count > 0)
                            {
                                _garmin.TxTrackLogs();
                            }
                        }

                        if (_gpsOnlineActive)
                        {
                            _paused = false;
                            _garmin.PVTdataOn = true;
                        }
                        else
                        {
                            CloseGarmin();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Same recovery as in Receive: clear the pause or close the link, then let the
                    // failure reach the caller.
                    RestoreAfterFailedTransfer();
                    throw;
                }
            });
        }

        #endregion

        #region Garmin device connection

        /// <summary>
        /// Open connection to Garmin device and fetch capabilities
        /// </summary>
        /// <returns></returns>
        public async Task<Capabilities> CheckCapabilities()
        {
            // For other device types nothing is probed, and the flags stay as they were.
            if (_device.Devicetype == DeviceType.Garmin)
                await CheckGarminUsb();

            return Capabilities;
        }

        /// <summary>
        /// The device description passed in at construction; its Source string is the USB path and
        /// its Name backs the Source property.
        /// </summary>
        private IDevice _device;
        /// <summary>
        /// Filled by CheckGarminUsb; FixNameWP and FixNameRT read its data type numbers, so
        /// conversions depend on a prior capability check.
        /// </summary>
        private GarXface.ProtocolCapabilities _protocolCapabilities;
        /// <summary>
        /// Null whenever no connection is open; OpenGarmin creates it and CloseGarmin disposes and
        /// clears it, so the null state alone marks whether a link exists.
        /// </summary>
        private GarXface.Gps _garmin;
        private GpsUsbDevice _usb;
        /// <summary>
        /// True while live streaming is wanted; the PVT loop tests it once per pass and ends when
        /// it turns false.
        /// </summary>
        private bool _gpsOnlineActive;

        public GarminUsb(IDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Changing this to true starts the background polling task. Changing it to false only sets
        /// a status, and the loop notices on its next pass, then switches streaming off and closes
        /// the link.
        /// </summary>
        public bool GpsOnlineActive
        {
            get { return _gpsOnlineActive; }
            set
            {
                // Setting the same value twice does nothing, so a second true cannot start a
                // second polling task.
                if (_gpsOnlineActive == value) return;

                _gpsOnlineActive = value;

                if (_gpsOnlineActive)
                {
                    RunPvt();
                }
                else
                {
                    Status = "offline.";
                }
            }
        }

        private string _status;
        private bool _paused;
        private double _lastCourse;

        /// <summary>
        /// The status changes only when the text differs. Each change is passed to
        /// OnGpsStatusChanged through Eto's Invoke on the UI thread, because the setter is called
        /// from pool threads.
        /// </summary>
        private string Status
        {
            get { return _status; }
            set
            {
                if (_status == value) return;

                _status = value;

                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    if (OnGpsStatusChanged != null) OnGpsStatusChanged(_status);
                });
            }
        }

        /// <summary>
        /// Reuses an existing connection, or builds one from the device's Source string, and
        /// reports whether the library says it is open.
        /// </summary>
        private bool OpenGarmin()
        {
            if (_garmin == null)
            {
                try
                {
                    // If Source is not a string, the cast yields null and GpsUsbDevice receives
                    // null.
                    var source = _device.Source as string;

                    _usb = new GpsUsbDevice(@source);

                    _garmin = new GarXface.Gps();
                    _garmin.Open(_usb);
                }
                catch (Exception e)
                {
                    // A half-built connection is torn down before rethrowing, so the next call
                    // starts again from null fields.
                    CloseGarmin();

                    throw;
                }
            }

            return _garmin != null && _garmin.IsOpen;
        }

        /// <summary>
        /// Safe to call repeatedly. It closes and disposes the library object before the USB device
        /// it was opened on, and nulls both so OpenGarmin will reconnect.
        /// </summary>
        private void CloseGarmin()
        {
            if (_garmin != null)
            {
                _garmin.Close();
                _garmin.Dispose();
                _garmin = null;
            }

            if (_usb != null)
            {

                _usb.Dispose();
                _usb = null;
            }
        }

        /// <summary>
        /// Undoes the transfer pause after a failed transfer: streaming resumes when online,
        /// otherwise the connection is closed.
        /// </summary>
        private void RestoreAfterFailedTransfer()
        {
            // Cleared first, so a PVT loop that is still running stops skipping even if the steps
            // below fail.
            _paused = false;

            // Errors here are swallowed so that they cannot replace the transfer exception the
            // caller is about to rethrow.
            try
            {
                if (_gpsOnlineActive)
                {
                    if (_garmin != null) _garmin.PVTdataOn = true;
                }
                else
                {
                    CloseGarmin();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// detect a Garmin gps device and verify it can be connected
        /// </summary>
        /// <returns></returns>
        private async Task CheckGarminUsb()
        {
            // Opens the unit, records its name and info, derives Capabilities from its protocol
            // numbers, then always closes again. Any exception is swallowed, leaving the
            // properties as they were before the failure.
            await Task.Run(() =>
            {
                try
                {
                    if (OpenGarmin())
                    {
                        var pdata = _garmin.ProductData;
                        Name = pdata.Description;

                        try
                        {
                            // A unit that cannot report its ID still passes the check; UnitID then
                            // keeps whatever value the library holds.
                            _garmin.RxUnitID();
                        }
                        catch (Exception)
                        {
                        }

                        // For example, product ID 123 with software version 2.5 and unit ID 99
                        // gives "123, Ver 2.5, 99".
                        Info = string.Format("{0}, Ver {1}, {2}", pdata.ProductID, pdata.SwVersion.ToString(), _garmin.UnitID);

                        _protocolCapabilities = pdata.ProtocolCapabilities;

                        // A nonzero protocol number enables both directions for that kind of data;
                        // zero leaves both flags off.
                        if (_protocolCapabilities.WptProtocol > 0)
                        {
                            Capabilities |= Capabilities.ReceiveWaypoints | Capabilities.SendWaypoints;
                        }

                        if (_protocolCapabilities.RteProtocol > 0)
                        {
                            Capabilities |= Capabilities.ReceiveRoutes | Capabilities.SendRoutes;
                        }

                        if (_protocolCapabilities.TrkProtocol > 0)
                        {
                            Capabilities |= Capabilities.ReceiveTracks | Capabilities.SendTracks;
                        }

                        if (_protocolCapabilities.PVTProtocol > 0)
                        {
                            Capabilities |= Capabilities.GpsOnline;
                        }

                        // Any product description that contains "montana", ignoring case, ends up
                        // with all flags cleared, overriding the protocols found above.
                        if (Name.ContainsCaseInvariant("montana"))
                        {
                            Capabilities = Capabilities.NoneDefined;
                        }

                        // The probe never leaves a connection open, so Receive, Send and RunPvt
                        // each open their own.
                        CloseGarmin();
                    }

                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// refetch PVT
        /// </summary>
        private void RunPvt()
        {
            // Starts a background task that is not awaited, so errors surface only as Status text.
            // It polls the unit once per second while GpsOnlineActive holds and raises
            // OnGpsLocationChanged for each reading.
            Task.Run(() =>
            {
                try
                {
                    Status = "requesting online...";

                    if (OpenGarmin())
                    {
                        _garmin.PVTdataOn = true;

                        Status = "online.";

                        GarXface.PVTdata pvt;

                        // The property is read on every pass, so clearing it from the UI thread
                        // ends the loop within about one second.
                        while (GpsOnlineActive)
                        {
                            Thread.Sleep(1000);

                            // While a transfer holds the link, the loop keeps sleeping without
                            // reading, and no position events are raised.
                            if (_paused)
                                continue;

                            pvt = _garmin.PVTdata;

                            // The library reports latitude and longitude in radians, hence the
                            // conversion. Height is the sum of Altitude and MslHeight; DOP and
                            // speed start at zero.
                            var pos = new Coordinate(
                                    dLat: GarXface.Math.WGS84.radiansToDegrees(pvt.Latitude),
                                    dLon: GarXface.Math.WGS84.radiansToDegrees(pvt.Longitude),
                                    dAlt: pvt.Altitude + pvt.MslHeight,
                                    dDop: 0,
                                    dSpeed: 0,
                                    tDate: default(DateTime)
                                );

                            // The timestamp is rebuilt from the day count of the week number, the
                            // time of week and the leap seconds, then converted to UTC.
                            pos.Datetime = GarXface.Math.UTC.GarminTimeToDateTime((uint) pvt.WeekNumberDays,
                                pvt.TimeOfWeek,
                                (uint) pvt.LeapSeconds).ToUniversalTime();

                            // When ValidData is false, the position is still raised, but with
                            // default accuracy, fix, speed and course.
                            if (pvt.ValidData)
                            {
                                // The horizontal position error arrives in metres (its native
                                // getter is EpeMeters) and is taken as it is; the vertical one is
                                // converted from feet (1 ft = 0.3048 m).
                                pos.More.HorizontalAccuracy = pvt.EpeHorizontalOnly;
                                pos.More.VerticalAccuracy = pvt.EpeVerticalOnly * 0.3048;

                                var cfix = pvt.FixType;

                                switch (cfix)
                                {
                                    case GarXface.PVTdata.FixTypes.NoFix:
                                        pos.More.Fix = Fix.FixNotAvailable;
                                        break;
                                    case GarXface.PVTdata.FixTypes.Any:
                                        pos.More.Fix = Fix.FixInvalid;
                                        break;
                                    case GarXface.PVTdata.FixTypes.Gps2dFix:
                                        pos.More.Fix = Fix.FixGps2d;
                                        break;
                                    case GarXface.PVTdata.FixTypes.Gps3dFix:
                                        pos.More.Fix = Fix.FixGps3d;
                                        break;
                                    case GarXface.PVTdata.FixTypes.Dgps2dFix:
                                        pos.More.Fix = Fix.FixDifferential2d;
                                        break;
                                    case GarXface.PVTdata.FixTypes.Dgps3dFix:
                                        pos.More.Fix = Fix.FixDifferential3d;
                                        break;
                                }

                                // Status only raises an event when the text changes, so a steady
                                // fix type does not repeat the notification every second.
                                Status = pos.More.Fix.ToString();

                                // Ground speed is the length of the east and north velocity vector
                                // scaled by 3.6. For example, east 3 and north 4 give 5 × 3.6 =
                                // 18.
                                pos.Speed = Math.Sqrt(Math.Pow(pvt.VelocityEast, 2) + Math.Pow(pvt.VelocityNorth, 2)) * 3.6;

                                // At 1 or below, the speed is reported as 0 and the course from
                                // the last moving reading is kept, so the heading does not jump
                                // about while standing.
                                if (pos.Speed <= 1)
                                {
                                    pos.Speed = 0;
                                    pos.Course = _lastCourse;
                                }
                                else
                                {
                                    // The course is measured clockwise from north, with 57.29…
                                    // being degrees per radian. East 1 and north 1 give 90 − 45 =
                                    // 45; east −1 and north 1 give 270 − (−45) = 315. With no east
                                    // component, the result is 0 or 180 by the sign of north.
                                    if (pvt.VelocityEast > 0)
                                    {
                                        pos.Course = 90 - Math.Atan(pvt.VelocityNorth / pvt.VelocityEast) * 57.29577951308232;
                                    }
                                    else if (pvt.VelocityEast < 0)
                                    {
                                        pos.Course = 270 - Math.Atan(pvt.VelocityNorth / pvt.VelocityEast) * 57.29577951308232;
                                    }
                                    else if (pvt.VelocityNorth >= 0)
                                    {
                                        pos.Course = 0;
                                    }
                                    else
                                    {
                                        pos.Course = 180;
                                    }

                                    _lastCourse = pos.Course;
                                }
                            }

                            // The event runs on the UI thread through Eto, and the polling thread
                            // waits for Invoke before it sleeps again.
                            Eto.Forms.Application.Instance.Invoke(() =>
                            {
                                if (OnGpsLocationChanged != null)
                                    OnGpsLocationChanged(pos);
                            });

                        }

                        // Reached only when online mode is turned off; streaming is stopped and
                        // the connection released before the final status.
                        _garmin.PVTdataOn = false;
                        CloseGarmin();
                        Status = "online stop.";
                    }
                }
                catch (Exception e)
                {
                    // A failure ends the loop. The connection is not closed here, but
                    // GpsOnlineActive stays true.
                    Status = e.Message;
                }
            });
        }
        #endregion

        #region Conversion

        /// <summary>
        /// Names are uppercased when the waypoint data type number is below 110 and passed through
        /// unchanged otherwise.
        /// </summary>
        private string FixNameWP(string name)
        {
            if (_protocolCapabilities.WptDataType < 110) return name.ToUpper();
            return name;
        }
        /// <summary>
        /// Route names follow the same rule, with a threshold of 300 on the route data type number.
        /// </summary>
        private string FixNameRT(string name)
        {
            if (_protocolCapabilities.RteDataType < 300) return name.ToUpper();
            return name;
        }

        /// <summary>
        /// Expects a mark that also implements IMarkPoint and IMarkStyle; the casts read its
        /// coordinate and symbol. Both name and comment go through the waypoint casing rule.
        /// </summary>
        private GarXface.Waypoint ToGarminWaypoint(IMark wp)
        {
            var pos = (wp as IMarkPoint).Coordinate;

            var garwp = new GarXface.Waypoint();
            garwp.Identifier = FixNameWP(wp.Name);
            garwp.Comment = FixNameWP(wp.Info);
            garwp.Altitude = (float) pos.Altitude;
            garwp.Depth = 0;
            garwp.ProxDistance = 0;
            // Degrees are converted to the semicircle units the library uses for positions.
            garwp.Latitude = WGS84.degreesToSemicircles(pos.Latitude);
            garwp.Longitude = WGS84.degreesToSemicircles(pos.Longitude);

            garwp.Symbol = QvxApp.StyleFactory.GarminSymbolSet.MarkstyleToId((wp as IMarkStyle).Symbol);
            garwp.DisplayOption = 3;

            // Route waypoints get class 132 and every other waypoint gets −1.
            garwp.WptClass = (short) ((wp is RouteWaypoint) ? 132 : -1);

            return garwp;
        }

        private GarXface.Route ToGarminRoute(RouteEx rtx)
        {
            // The route name is sent as the route comment, which is also where ToQvxRoute reads it
            // back from.
            var rt = new GarXface.Route()
            {
                Comment = FixNameRT(rtx.Mark.Name),
            };

            {
                short num;
                // The route number is set only when the name parses as a short. For example, "12"
                // gives 12, while "Tour" leaves the library default.
                if (short.TryParse(rtx.Mark.Name, out num))
                    rt.Number = num;
            }

            foreach (var rwp in rtx.RWPs)
                rt.Waypoints.Add(ToGarminWaypoint(rwp));

            return rt;
        }

        /// <summary>
        /// Copies the name and the colour index, then each point in index order; each point is cast
        /// to Trackpoint before conversion.
        /// </summary>
        private GarXface.TrackLog ToGarminTrackLog(TrackEx trx)
        {
            var tr = new GarXface.TrackLog();

            tr.Identifier = trx.Mark.Name;
            tr.Color = GarminHelper.TrackColorToGarminIdx(trx.Mark as IMarkStyle);

            for (int i = 0; i < trx.Track.CountPoints; i++)
            {
                tr.Trackpoints.Add(ToGarminTrackpoint(trx.Track.GetPoint(i) as Trackpoint));
            }

            return tr;
        }

        private GarXface.Trackpoint ToGarminTrackpoint(Trackpoint trp)
        {
            var pt = new GarXface.Trackpoint();

            pt.Altitude = (float)trp.Alt;
            // The point's time is converted to the library's time value; its Fp flag becomes the
            // new-segment marker.
            pt.DateTime = UTC.DateTimeToGarminTime(trp.Datetime);
            pt.Latitude = WGS84.degreesToSemicircles(trp.Lat);
            pt.Longitude = WGS84.degreesToSemicircles(trp.Lon);
            pt.IsNewTrack = trp.Fp;

            return pt;
        }


        /// <summary>
        /// Builds an application Waypoint from a library waypoint, trimming the identifier and
        /// mapping the symbol id back to a mark style.
        /// </summary>
        private WaypointEx ToQvxWaypoint(GarXface.Waypoint wp)
        {
            DateTime d;

            var mk = new Waypoint();

            mk.Name = wp.Identifier.Trim();
            mk.Lat = WGS84.semicirclesToDegrees(wp.Latitude);
            mk.Lon = WGS84.semicirclesToDegrees(wp.Longitude);
            mk.Info = wp.Comment;
            mk.Symbol = QvxApp.StyleFactory.GarminSymbolSet.IdToMarkstyle(wp.Symbol);
            mk.Flagstyle = 1;

            // A depth or altitude whose magnitude is 1e8 or more is not copied, so the mark keeps
            // its default.
            if (Math.Abs(wp.Depth) < 1e8)
                mk.Depth = wp.Depth;
            if (Math.Abs(wp.Altitude) < 1e8)
                mk.Alt = wp.Altitude;

            // When the comment parses as a date, it also becomes the waypoint's time. A comment
            // such as "2015-06-01 10:00" is stored both as info and as Datetime.
            if (DateTime.TryParse(wp.Comment, out d))
                mk.Datetime = d;

            return new WaypointEx(mk, null);
        }

        /// <summary>
        /// Reuses the waypoint conversion and then turns the result into a route waypoint through
        /// ToRwp.
        /// </summary>
        private RouteWaypoint ToQvxRouteWaypoint(GarXface.Waypoint wp)
        {
            return (RouteWaypoint)(ToQvxWaypoint(wp).Mark as Waypoint).ToRwp;
        }

        /// <summary>
        /// The library route's comment becomes the route name, matching how ToGarminRoute stores
        /// it.
        /// </summary>
        private RouteEx ToQvxRoute(GarXface.Route rt)
        {
            var route = new Route()
                {
                    Name = rt.Comment,
                };

            // The default style is applied before the waypoints are added through RouteEx.
            route.SetDefaultStyle(false);

            var rtx = new RouteEx(route, null);

            foreach (GarXface.Waypoint rwp in rt.Waypoints)
            {
                rtx.RWPs.Add(ToQvxRouteWaypoint(rwp));
            }

            return rtx;
        }

        /// <summary>
        /// Converts semicircles back to degrees; time, depth and altitude are each copied only when
        /// they pass their checks.
        /// </summary>
        private Trackpoint ToQvxTrackpoint(GarXface.Trackpoint trp)
        {
            var qtrp = new Trackpoint();

            qtrp.Lat = WGS84.semicirclesToDegrees(trp.Latitude);
            qtrp.Lon = WGS84.semicirclesToDegrees(trp.Longitude);

            // A time value of zero is treated as no timestamp, and the point's Datetime is left
            // unset.
            if (trp.DateTime > 0)
                qtrp.Datetime = UTC.GarminTimeToDateTime(trp.DateTime).ToUniversalTime();

            if (Math.Abs(trp.Depth) < 1e8)
                qtrp.Depth = trp.Depth;
            if (Math.Abs(trp.Altitude) < 1e8)
                qtrp.Alt = trp.Altitude;

            qtrp.Fp = trp.IsNewTrack;

            return qtrp;
        }

        /// <summary>
        /// Builds the application track from the identifier and colour index, then appends the
        /// points in the library's order.
        /// </summary>
        private TrackEx ToQvxTrack(GarXface.TrackLog tr)
        {
            var track = new Track()
            {
                Name = tr.Identifier,
            };

            track.SetDefaultStyle(false);
            // Set after SetDefaultStyle so that the device's colour replaces the default one.
            track.Color1 = GarminHelper.TrackColorFromGarminIdx(tr.Color);

            var trx = new TrackEx(track, null);

            foreach (GarXface.Trackpoint trp in tr.Trackpoints)
                trx.Track.AddPoint(ToQvxTrackpoint(trp));

            return trx;
        }

        #endregion

        #region not supported

        /// <summary>
        /// Turning online mode off makes the PVT loop exit and close the connection on its next
        /// pass. The explicit IDisposable implementation below forwards here as well.
        /// </summary>
        public void Dispose()
        {
            // Ends only online streaming; a connection held open for another purpose is not closed
            // here.
            GpsOnlineActive = false;
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Removing single marks on the device is not offered by this provider; every call throws.
        /// </summary>
        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reading this property always throws; status text arrives through OnGpsStatusChanged
        /// instead.
        /// </summary>
        public string StatusText { get { throw new NotSupportedException(); } }

        #endregion
    }
}
