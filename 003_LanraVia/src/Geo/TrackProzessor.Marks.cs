using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Geo
{
    /// <summary>
    /// Work on tracks and routes: thinning, reversing, speeds, joining, cutting and turning
    /// one into the other.
    /// </summary>
    public static partial class TrackProzessor
    {
        static IEnumerable<TrackEx> Tracks(Selection selection)
        {
            return selection.OfType<TrackEx>();
        }

        /// <summary>
        /// Thins the tracks: to the number of points (Points), to points at least the metres
        /// apart (Meters), or by the map resolution (the others).
        /// </summary>
        public static Task ReduceAsync(Selection selection, ReduceMode mode, int points, int meters)
        {
            return Task.Run(() =>
            {
                foreach (var t in Tracks(selection))
                {
                    int count = t.Track.CountPoints;
                    if (count < 3)
                        continue;
                    double min;
                    switch (mode)
                    {
                        case ReduceMode.Points:
                            if (count <= points)
                                continue;
                            double length = t.Track.SelectMany(s => s).Zip(t.Track.SelectMany(s => s).Skip(1), (a, b) => Math.Sqrt(Math.Pow(b.Lat - a.Lat, 2) + Math.Pow(b.Lon - a.Lon, 2))).Sum();
                            min = length / Math.Max(1, points);
                            break;
                        case ReduceMode.Meters:
                            min = Calculations.MeterToDegree(meters);
                            break;
                        case ReduceMode.Simple2:
                            min = Calculations.MeterToDegree(10);
                            break;
                        default:
                            min = Calculations.MeterToDegree(5);
                            break;
                    }
                    var reduced = t.Track.ReducedSimple(min, out _);
                    t.Track.Clear();
                    t.Track.AddRange(reduced);
                }
            });
        }

        /// <summary>
        /// Turns the tracks round; false when there was none.
        /// </summary>
        public static Task<bool> RevertTrack(Selection selection)
        {
            bool any = false;
            foreach (var t in Tracks(selection))
            {
                t.Track.Reverse();
                foreach (var s in t.Track)
                    s.Reverse();
                any = true;
            }
            return Task.FromResult(any);
        }

        /// <summary>
        /// Sets each point's speed (km/h) from its distance and time to the previous point, its
        /// course from the previous point, and the metres and seconds from the start; false when
        /// there was no track.
        /// </summary>
        public static Task<bool> CalcSpeedCourse(Selection selection)
        {
            bool any = false;
            foreach (var t in Tracks(selection))
            {
                IMarkPoint last = null;
                double meters = 0;
                DateTime start = t.Track.FirstPoint?.Datetime ?? default(DateTime);
                foreach (var p in t.Track.SelectMany(s => s))
                {
                    if (last != null)
                    {
                        double distance = Calculations.CalcDistanceMeter(last.Coordinate, p.Coordinate);
                        meters += distance;
                        double seconds = Math.Abs((p.Datetime - last.Datetime).TotalSeconds);
                        p.Speed = seconds > 0 ? distance / seconds * 3.6 : 0;
                        p.Course = Calculations.CalcCourse(last.Coordinate, p.Coordinate);
                    }
                    p.TotalMeters = meters;
                    p.TotalSeconds = (p.Datetime - start).TotalSeconds;
                    last = p;
                }
                any = true;
            }
            return Task.FromResult(any);
        }

        /// <summary>
        /// Joins the lines of each track where recording paused; the number of joins made.
        /// </summary>
        public static Task<int> CloseFpsAsync(Selection selection)
        {
            int joins = 0;
            foreach (var t in Tracks(selection))
            {
                if (t.Track.Count < 2)
                    continue;
                joins += t.Track.Count - 1;
                var all = t.Track.AllJoined();
                t.Track.Clear();
                t.Track.Add(all);
            }
            return Task.FromResult(joins);
        }

        /// <summary>
        /// One track made of the tracks of the selection in their order; null without tracks.
        /// </summary>
        public static Task<TrackEx> JoinTracksAsync(Selection selection)
        {
            var tracks = Tracks(selection).ToList();
            if (tracks.Count == 0)
                return Task.FromResult<TrackEx>(null);
            var joined = new TrackEx(new Track { Name = tracks[0].Mark.Name }, null);
            foreach (var t in tracks)
                joined.Track.AddRange(t.Track.Select(s => new Segment(s)));
            return Task.FromResult(joined);
        }

        /// <summary>
        /// Joins the track joined (from its point pb on) to track a (up to its point pa): a holds
        /// the result, joined stays as it was (the caller deletes it).
        /// </summary>
        public static void JoinTracks(TrackEx a, Trackpoint pa, TrackEx joined, Trackpoint pb)
        {
            var first = a.Track.AllJoined();
            int ia = first.IndexOf(pa);
            var second = joined.Track.AllJoined();
            int ib = second.IndexOf(pb);
            var result = new Segment(first.Take(ia < 0 ? first.Count : ia + 1));
            result.AddRange(second.Skip(Math.Max(0, ib)));
            a.Track.Clear();
            a.Track.Add(result);
        }

        /// <summary>
        /// Joins the route joined (from its waypoint pb on) to route a (up to its waypoint pa): a
        /// holds the result and needs a new calculation.
        /// </summary>
        public static void JoinRoutes(RouteEx a, RouteWaypoint pa, RouteEx joined, RouteWaypoint pb)
        {
            int ia = a.RWPs.IndexOf(pa);
            int ib = joined.RWPs.IndexOf(pb);
            var result = a.RWPs.Take(ia < 0 ? a.RWPs.Count : ia + 1).ToList();
            result.AddRange(joined.RWPs.Skip(Math.Max(0, ib)));
            a.RWPs = result;
            a.NeedRecalc = true;
        }

        /// <summary>
        /// Shortens the route at the waypoint nearest to the position: the waypoints after it are
        /// dropped and it becomes the destination.
        /// </summary>
        public static void ShortenRouteOnMap(RouteEx route, Coordinate position)
        {
            if (route.RWPs.Count < 2 || position == null)
                return;
            int nearest = new Segment(route.RWPs).ClosestPoint(position, out _);
            if (nearest <= 0)
                return;
            route.RWPs = route.RWPs.Take(nearest + 1).ToList();
            route.RWPs.Last().MakeStation();
            route.NeedRecalc = true;
        }

        /// <summary>
        /// Cuts the track at the point: the track keeps the part up to it; the part from it on
        /// is returned as a new track.
        /// </summary>
        public static TrackEx Cut(TrackEx track, Trackpoint point)
        {
            var all = track.Track.AllJoined();
            int i = all.IndexOf(point);
            if (i <= 0 || i >= all.Count - 1)
                return null;
            var rest = new TrackEx(new Track { Name = track.Mark.Name, IdCat = track.Mark.IdCat }, track.Viewmodel);
            rest.Track.Add(new Segment(all.Skip(i)));
            track.Track.Clear();
            track.Track.Add(new Segment(all.Take(i + 1)));
            return rest;
        }

        /// <summary>
        /// Cuts the route at the waypoint, which becomes a station: the route keeps its points up
        /// to it; a new route of the same database starts at it. Both need a new calculation.
        /// </summary>
        public static RouteEx Cut(RouteEx route, RouteWaypoint point)
        {
            int i = route.RWPs.IndexOf(point);
            if (i <= 0 || i >= route.RWPs.Count - 1)
                return null;
            point.MakeStation();
            var rest = new RouteEx(new Route { Name = route.Mark.Name, IdCat = route.Mark.IdCat }, route.Viewmodel);
            rest.RWPs = new[] { point.Clone }.Concat(route.RWPs.Skip(i + 1)).ToList();
            route.RWPs = route.RWPs.Take(i + 1).ToList();
            route.NeedRecalc = true;
            rest.NeedRecalc = true;
            return rest;
        }

        /// <summary>
        /// Tracks of the routes (their calculated lines, or their points) and of the tracks,
        /// with at most maxPoints points each.
        /// </summary>
        public static Task<Selection> ToTrack(Selection selection, int maxPoints)
        {
            var result = new List<IMarkEx>();
            foreach (var m in selection)
            {
                var track = new TrackEx(new Track { Name = m.Mark.Name }, null);
                var points = m.Track != null && m.Track.CountPoints > 0
                    ? m.Track.AllJoined()
                    : new Segment((m as RouteEx)?.RWPs.Cast<IMarkPoint>() ?? Enumerable.Empty<IMarkPoint>());
                if (points.Count > maxPoints && maxPoints > 1)
                    points = new Segment(Enumerable.Range(0, maxPoints).Select(i => points[(int)((long)i * (points.Count - 1) / (maxPoints - 1))]));
                track.Track.Add(new Segment(points.Select(p => p as Trackpoint ?? new Trackpoint { Lat = p.Lat, Lon = p.Lon, Alt = p.Alt, Datetime = p.Datetime })));
                result.Add(track);
            }
            return Task.FromResult(new Selection(result));
        }

        /// <summary>
        /// Routes through the points of the tracks (at most 50 route points each).
        /// </summary>
        public static Task<Selection> ToRoute(Selection selection)
        {
            var result = new List<IMarkEx>();
            foreach (var t in Tracks(selection))
            {
                var route = new RouteEx(new Route { Name = t.Mark.Name }, null);
                var all = t.Track.AllJoined();
                int step = Math.Max(1, (int)Math.Ceiling(all.Count / 50.0));
                for (int i = 0; i < all.Count; i += step)
                    route.RWPs.Add(new RouteWaypoint { Lat = all[i].Lat, Lon = all[i].Lon, Alt = all[i].Alt });
                if (all.Count > 0 && (all.Count - 1) % step != 0)
                    route.RWPs.Add(new RouteWaypoint { Lat = all[all.Count - 1].Lat, Lon = all[all.Count - 1].Lon, Alt = all[all.Count - 1].Alt });
                result.Add(route);
            }
            return Task.FromResult(new Selection(result));
        }
    }
}
