/*
 * Adapts routes for Garmin devices and converts track colours between ARGB and Garmin colour
 * indices. CreateFromModel turns a model description into GpsDeviceLimits. ConvertRoute and
 * ConvertRoute_oo use those limits to thin the route's first track segment into a bounded list of
 * route points: vias are kept and dot points are placed at regular steps. Both route methods mark
 * the first and last waypoint of the incoming route as stations, so the input is changed even when
 * it is returned unchanged. ConvertTrack and ConvertWP return their input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.Geo;
using LanraVia.Db;
using BelviVo;
using LanraVia.Gps;

namespace ZensaLix.Usb
{
    public class GarminHelper
    {
        /// <summary>
        /// Palette of 17 colours; the list position is the Garmin colour index.
        /// </summary>
        static List<Color> _trackColors=new List<Color>{
            Color.Black,Color.DarkRed,Color.DarkGreen,Color.DarkOrange,
            Color.DarkBlue,Color.DarkMagenta,Color.DarkCyan,Color.LightGray,
            Color.DarkGray,Color.Red,Color.Green,Color.Yellow,
            Color.Blue,Color.Magenta,Color.Cyan,Color.White,Color.Transparent
            };

        public static int TrackColorFromGarminIdx(int garmincoloridx) {
            // Throws ArgumentOutOfRangeException for an index outside 0 to 16.
            return _trackColors[garmincoloridx].ToArgb();
        }

        /// <summary>
        /// Convert Color1 to an Garmin Etrexx legend index color
        /// </summary>
        /// <param name="mark"></param>
        /// <returns></returns>
        public static int TrackColorToGarminIdx(IMarkStyle mark) {
            // The loop compares argb[2] with red, argb[1] with green and argb[0] with blue.
            var argb = HelperX.Color2Argb(mark.Color1);
            int b = int.MaxValue;   //distance
            int trackcolor = 0;

            // Only indices 0 to 15 are searched, so Transparent (16) is never returned.
            for (int i = 0 ; i <= 15 ; i++) {
                int dr = argb[2] - _trackColors[i].R;
                int dg = argb[1] - _trackColors[i].G;
                int db = argb[0] - _trackColors[i].B;
                // Sum of absolute channel differences. Pure red (255,0,0) scores 0 against Red
                // (index 9) and 116 against DarkRed (139,0,0), so 9 wins. The strict comparison
                // keeps the lower index on ties.
                int tmp = Math.Abs(dr) + Math.Abs(dg) + Math.Abs(db);
                if (tmp < b) {
                    b = tmp;
                    trackcolor = i;
                }
            }
            return trackcolor;
        }

        public static GpsDeviceLimits CreateFromModel(string modeldescription) {
            // The checks are plain substring tests and the first match wins. "eTrex 10" becomes
            // "etrex 10", misses "etrex10" and falls into the generic etrex branch (3403 points,
            // 125 shaping).
            string desc = modeldescription.ToLower();
            GpsDeviceLimits limits = new GpsDeviceLimits();
            if (desc.Contains("etrex10")||desc.Contains("etrex20")) { limits.MaxRoutePts = 50; limits.MaxShapingPtsBetweenVias = 0; }
            else if (desc.Contains("etrex20")||desc.Contains("etrex30")) { limits.MaxRoutePts = 250; limits.MaxShapingPtsBetweenVias = 0; }
            else if (desc.Contains("etrex")||desc.Contains("etrexx")) { limits.MaxRoutePts = 3403; limits.MaxShapingPtsBetweenVias = 125; }
            else if (desc.Contains("montana")) { limits.MaxRoutePts = 250; limits.MaxShapingPtsBetweenVias = 0; }
            else if (desc.Contains("edge")||desc.Contains("gpsmap")) {
                limits.MaxRoutePts = 3403;
                limits.MaxShapingPtsBetweenVias = 125;
            }
            else {
                // Unknown models are logged as a warning and get the smallest limits.
                QvxApp.Diagnose.AddEvent("GarminHelper.CreateFromModel()",EventType.Warning,$"device={modeldescription} does not contain garmin fragment. Will use GPS settings!");
                limits.MaxRoutePts = 50; limits.MaxShapingPtsBetweenVias = 0;
            }
            return limits;
        }

        public static IMarkEx ConvertRoute(RouteEx routex, bool filluproutepoints, GpsDeviceLimits limits) {
            routex.RWPs.First().MakeStation();
            routex.RWPs.Last().MakeStation();
            // The route is returned as is when filling is off, no limits are given, or MaxRoutePts
            // is 0.
            if (!filluproutepoints) return routex;
            if (limits == null) return routex;
            if (limits.MaxRoutePts == 0) return routex;
            if (routex.NeedRecalc) throw new Exception("Route must be recalculated before conversion: " + routex.Mark.Name);
            var vias = routex.RWPs.Where(r=>r.IsRelevant).ToList();
            List<RouteWaypoint>  routepoints = new List<RouteWaypoint>{vias.First() }; //first waypoint
            var segment = routex.Track.First();
            // Maps each track point index to a 1-based via index; vias[nextvia - 1] and lastpos =
            // 1 depend on this.
            var idxmap = segment.GetTrpIdx2RwpIdx(vias);
            int maxrtepoints;
            if (limits.MaxShapingPtsBetweenVias == 0) {
                maxrtepoints = limits.MaxRoutePts;
            } else {
                // With shaping enabled, the budget scales with the via count: 3 vias and 125
                // shaping points give 250.
                maxrtepoints = (vias.Count - 1)*limits.MaxShapingPtsBetweenVias;
            }
            int cnt = 1;

            // With 10000 track points and 250 points, step = 10000 / 248 = 40. With a 50 point
            // limit, step = 208. The floor of 5 keeps points from getting too dense on short
            // tracks.
            int step = segment.Count / (maxrtepoints - 2);

            if (step < 5) {
                step = 5;
            }
            int lastpos = 1;
            int j=step;
            int nextvia;
            while (j < segment.Count - 1) {
                cnt++;
                var p1 = segment[j];
                nextvia = idxmap[j];
                // When the mapped via changes, that via is added in place of a dot, so stations
                // stay in the list.
                if (nextvia != lastpos) {
                    var vp = vias[nextvia - 1];
                    routepoints.Add(vp);
                    lastpos = nextvia;
                } else {
                    double az = Calculations.CalcCourse(segment[j].Coordinate,segment[j+1].Coordinate);
                    // The dot is moved 12 along the course towards the next track point, which is
                    // why j + 1 must exist (j < Count - 1).
                    var coo = Calculations.CalcPointDistCourse(p1.Coordinate ,12d,az);
                    var tmp = new RouteWaypoint {Coordinate = coo};
                    tmp.Symbol = "dot";
                    tmp.Name = cnt.ToString();
                    tmp.Info = "";
                    tmp.IsIntermediatePoint = true;
                    routepoints.Add(tmp);
                }
                j += step;
            }
            routepoints.Add(vias.Last());
            // The result is a clone of the route; the original mark is not renamed or changed.
            var route = routex.Mark.Clone as Route;
            route.Navitrack = null;
            route.IdCat = routex.Mark.IdCat;
            route.Name = route.Name + " for " +limits.MaxRoutePts + " waypoints and shaping after "+limits.MaxShapingPtsBetweenVias;
            var retval = new RouteEx(route, routex.Viewmodel) { RWPs = routepoints };
            // The new route's profile is calculated from the route points just built.
            retval.ApplyAndCalcOffroadProfile();
            return retval;
        }

        /// <summary>
        /// Works like ConvertRoute with these differences: there is no fill flag, no recalculation
        /// check, the step floor is 1 and the offset is 10. Points are only added when
        /// MaxShapingPtsBetweenVias is 0. Otherwise the result holds only the first and last via.
        /// </summary>
        public static IMarkEx ConvertRoute_oo(RouteEx routex, GpsDeviceLimits limits) {
            routex.RWPs.First().MakeStation();
            routex.RWPs.Last().MakeStation();
            if (limits == null) return routex;
            //remember existing routepoints, find a nearly geometric even spaced distribution
            //first trackpoint is first routepoint and proceed 
            if (limits.MaxRoutePts == 0) return routex;
            var vias = routex.RWPs.Where(r=>r.IsRelevant).ToList();
            List<RouteWaypoint>  routepoints = new List<RouteWaypoint>{vias.First() }; //first waypoint
            var segment = routex.Track.First();
            var idxmap = segment.GetTrpIdx2RwpIdx(vias);
            var route = routex.Mark.Clone as Route;
            Debug.Assert(route != null, nameof(route) + " != null");
            route.IdCat = routex.Mark.IdCat;

            if (limits.MaxShapingPtsBetweenVias == 0) {
                int cnt = 1;
                int step = segment.Count/(limits.MaxRoutePts - 2);
                if (step < 1) step = 1;
                int lastpos = 1;
                int j = step;
                int nextvia;

                while (j < segment.Count-1) {
                    cnt++;
                    var p1 = segment[j];
                    nextvia = idxmap[j];
                    if (nextvia != lastpos) {
                        var vp = vias[nextvia-1];
                        routepoints.Add(vp);
                        lastpos = nextvia;
                    } else {
                        var az = Calculations.CalcCourse(segment[j].Coordinate,segment[j+1].Coordinate);
                        const double dist = 10;
                        var coo = Calculations.CalcPointDistCourse(p1.Coordinate ,dist,az);
                        var tmp = new RouteWaypoint();
                        tmp.Coordinate = coo;
                        tmp.Symbol = "dot";
                        tmp.Name = cnt.ToString();
                        tmp.Info = "";
                        tmp.IsIntermediatePoint = true;
                        routepoints.Add(tmp);
                    }
                    j += step;
                }
            }
            routepoints.Add(vias.Last());
            Route xxx = route;
            Debug.Assert(route != null, nameof(route) + " != null");
            // Unlike ConvertRoute, Navitrack is left on the clone.
            route.Name = route.Name + " for " + limits.MaxRoutePts + " waypoints and shaping after " + limits.MaxShapingPtsBetweenVias;
            var retval = new RouteEx(xxx, routex.Viewmodel) { RWPs = routepoints };
            retval.ApplyAndCalcOffroadProfile();
            return retval;
        }


        public static IMarkEx ConvertTrack(TrackEx trackex, GpsDeviceLimits limits) {
            // Tracks pass through unchanged; limits are not used.
            return trackex;
        }

        public static IMarkEx ConvertWP(WaypointEx wpex, GpsDeviceLimits limits) {
            // Waypoints pass through unchanged; limits are not used.
            return wpex;
        }
    }
}
