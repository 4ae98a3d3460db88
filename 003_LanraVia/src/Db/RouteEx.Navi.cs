using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Navi;

namespace LanraVia.Db
{
    public partial class RouteEx
    {
        private INavi _navi;

        /// <summary>
        /// A route to a mark with the profile: to a waypoint, along the points of a track or
        /// through the points of a route.
        /// </summary>
        public RouteEx(IMark a_destination, ViewModel a_viewmodel, int a_profileFlags, int a_moreOptions, string a_routerDb, LanraVia.Navi.Profiles.Truck a_truck)
            : this(new Route { Name = a_destination?.Name, IdCat = a_destination?.IdCat ?? 0 }, a_viewmodel)
        {
            Mark.Profile = new LanraVia.Navi.Profiles.Profile(a_profileFlags, a_routerDb, a_truck);
            Mark.Id = 0;
            switch (a_destination)
            {
                case Route route:
                    RWPs = a_viewmodel == null ? new List<RouteWaypoint>() : a_viewmodel.GetChildren<RouteWaypoint>(route.Id);
                    break;
                case Track track:
                    var points = a_viewmodel == null ? new List<Trackpoint>() : a_viewmodel.GetChildren<Trackpoint>(track.Id);
                    RWPs = points.Select(p => new RouteWaypoint { Lat = p.Lat, Lon = p.Lon, Alt = p.Alt, Datetime = p.Datetime, Flags = (int)EnumsConsts.RouteFlags.Shape }).ToList();
                    if (RWPs.Count > 0)
                    {
                        RWPs.First().MakeStation();
                        RWPs.Last().MakeStation();
                    }
                    break;
                default:
                    var rwp = a_destination.ToRwp();
                    if (rwp != null)
                        AddRouteWp(rwp, true);
                    break;
            }
            foreach (var r in RWPs)
                r.Id = 0;
            NeedRecalc = true;
        }
        private Segments _alternatives;

        /// <summary>
        /// The routing of the route (made on first use for the route and its points).
        /// </summary>
        public INavi Navi => _navi ??= PlatformDependant.CreateQmrNavi(Mark, RWPs);

        /// <summary>
        /// Other ways the routing found.
        /// </summary>
        public Segments TrackAlternatives => _alternatives;

        public bool HasAlternatives => _alternatives != null && _alternatives.Count > 0;

        /// <summary>
        /// Calculates the way through the stations (a_full), or through all points; the way, its
        /// directions and the summary go into the route.
        /// </summary>
        public async Task<NaviStatus> CalculateAsync(ReportProgressDelegate a_progress, bool a_full)
        {
            if (Profile?.IsOffroad == true)
            {
                // Without an engine the stations are joined by straight lines; each station gets
                // the metres from the start and the course of the leg that ends at it.
                ApplyAndCalcOffroadProfile();
                double meters = 0;
                for (int i = 0; i < RWPs.Count; i++)
                {
                    if (i > 0)
                    {
                        meters += Calculations.CalcDistanceMeter(RWPs[i - 1].Coordinate, RWPs[i].Coordinate);
                        RWPs[i].Course = Calculations.CalcCourse(RWPs[i - 1].Coordinate, RWPs[i].Coordinate);
                    }
                    RWPs[i].TotalMeters = meters;
                }
                Mark.LengthMeters = meters;
                return new NaviStatus { ResultOk = true, LengthMeters = Mark.LengthMeters, CountPoints = RWPs.Count };
            }
            var done = new TaskCompletionSource<NaviStatus>();
            Navi.StatusAction = s =>
            {
                if (s.IsBusy)
                    a_progress?.Invoke(s.ResultSummary, eReportStatus.Progress, 0);
                else
                    done.TrySetResult(s);
            };
            Navi.CalcRoute(a_full ? JustStations() : RWPs, Profile);
            var status = await done.Task;
            if (status.ResultOk)
            {
                Mark.Navitrack = ((Segment)Navi.ResultTrack)?.OfType<IMarkPoint>().Select(p => new Trackpoint { Lat = p.Lat, Lon = p.Lon, Alt = p.Alt }).ToList();
                Mark.Summary = status.ResultSummary;
                Mark.LengthMeters = status.LengthMeters;
                Mark.DurationSeconds = status.DurationSeconds;
                if (Navi.ResultDirectons != null)
                    RWPs = Navi.ResultDirectons;
                NeedRecalc = false;
            }
            return status;
        }

        /// <summary>
        /// When navigating a route from a place along it, the stations before the nearest one
        /// are dropped (with a_keepNearest the nearest one stays).
        /// </summary>
        public void ModifyStartIfAlreadyHalfway(IMarkEx a_destination, Coordinate a_location, bool a_keepNearest)
        {
            if (!(a_destination is RouteEx) || RWPs.Count < 2 || a_location == null)
                return;
            var stations = JustStations();
            int nearest = 0;
            double best = double.MaxValue;
            for (int i = 0; i < stations.Count; i++)
            {
                double d = Calculations.CalcDistanceMeter(stations[i].Coordinate, a_location);
                if (d < best)
                {
                    best = d;
                    nearest = i;
                }
            }
            int first = RWPs.IndexOf(stations[a_keepNearest ? nearest : System.Math.Min(nearest + 1, stations.Count - 1)]);
            if (first > 0)
                RWPs = RWPs.Skip(first).ToList();
        }

        /// <summary>
        /// Takes the alternative way with the index as the way of the route; the way it had
        /// becomes an alternative.
        /// </summary>
        public void SetAlternativeRoute(int a_index)
        {
            if (!HasAlternatives || a_index < 0 || a_index >= _alternatives.Count)
                return;
            var chosen = _alternatives[a_index];
            _alternatives[a_index] = Track.First();
            Mark.Navitrack = chosen.OfType<IMarkPoint>().Select(p => new Trackpoint { Lat = p.Lat, Lon = p.Lon, Alt = p.Alt }).ToList();
            PointsChanged();
        }
    }
}
