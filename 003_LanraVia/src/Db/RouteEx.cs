using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Maps;
using LanraVia.Navi.Profiles;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A route with its points: the stations the user set and the shape points of the calculated
    /// way. The points are read from the database on first use.
    /// </summary>
    public partial class RouteEx : IMarkWithPointsEx
    {
        private List<RouteWaypoint> _rwps;

        /// <summary>
        /// A new route, not in a database.
        /// </summary>
        public RouteEx()
            : this(new Route(), null)
        {
        }

        public RouteEx(Route a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public Route Mark { get; set; }
        IMark IMarkEx.Mark { get => Mark; set => Mark = (Route)value; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => eDatatypes.Route;
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }
        public ITourPlanner TourPlanner { get; set; }
        public MoreData MoreData { get; set; }
        /// <summary>
        /// The route is calculated again whenever its stations change.
        /// </summary>
        public bool AutoCalcRoute { get; set; } = true;
        public bool NeedRecalc { get; set; }

        public Profile Profile
        {
            get => Mark.Profile;
            set => Mark.Profile = value;
        }

        /// <summary>
        /// The points in their order.
        /// </summary>
        public List<RouteWaypoint> RWPs
        {
            get
            {
                if (_rwps == null)
                    _rwps = Viewmodel != null && Mark.Id != 0 ? Viewmodel.GetChildren<RouteWaypoint>(Mark.Id) : new List<RouteWaypoint>();
                return _rwps;
            }
            set
            {
                _rwps = value;
                PointsChanged();
            }
        }

        public int PointsCount => RWPs.Count;

        /// <summary>
        /// The name of the destination shown while navigating.
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// A copy of the route to calculate again (from where the navigation is now).
        /// </summary>
        public RouteEx GetRecalcRoute(object a_from)
        {
            var result = Clone;
            result.Destination = Destination;
            result.NeedRecalc = true;
            return result;
        }

        /// <summary>
        /// The way back: the route the other way (through its stations only with
        /// a_justStations).
        /// </summary>
        public RouteEx GetBackRoute(bool a_justStations)
        {
            var result = CloneReverted();
            if (a_justStations && result.JustStations().Count >= 2)
                result.RWPs = result.JustStations();
            return result;
        }

        /// <summary>
        /// The first point is where the navigation starts: a station, and the way must be
        /// calculated from it.
        /// </summary>
        public void SetStartInstruction()
        {
            if (RWPs.Count == 0)
                return;
            RWPs[0].MakeStation();
            Renumber();
            NeedRecalc = true;
        }

        /// <summary>
        /// The stations of the points (without the shape points).
        /// </summary>
        public static List<RouteWaypoint> JustStations(List<RouteWaypoint> a_rwps)
        {
            return a_rwps.Where(r => r.IsRelevant).ToList();
        }

        public List<RouteWaypoint> JustStations()
        {
            return JustStations(RWPs);
        }

        /// <summary>
        /// A copy with copies of the points.
        /// </summary>
        public RouteEx Clone => new RouteEx(Mark.Clone, Viewmodel)
        {
            Hidden = Hidden,
            AutoCalcRoute = AutoCalcRoute,
            NeedRecalc = NeedRecalc,
            _rwps = RWPs.Select(r => r.Clone).ToList()
        };

        /// <summary>
        /// A copy that runs the other way; it must be calculated again.
        /// </summary>
        public RouteEx CloneReverted()
        {
            var result = Clone;
            result.RevertPoints();
            return result;
        }

        /// <summary>
        /// Makes the way of the route straight lines between its stations (no routing).
        /// </summary>
        public void ApplyAndCalcOffroadProfile()
        {
            var stations = JustStations();
            Mark.Navitrack = stations.Select(r => new Trackpoint { Lat = r.Lat, Lon = r.Lon, Alt = r.Alt }).ToList();
            RWPs = stations;
            NeedRecalc = false;
        }

        public bool AddPoint(IMarkPoint a_point, int a_index)
        {
            RouteWaypoint rwp = ToStation(a_point);
            if (rwp == null)
                return false;
            InsertRouteWp(rwp, a_index, true);
            return true;
        }

        /// <summary>
        /// Appends the point.
        /// </summary>
        public void AddRouteWp(RouteWaypoint a_rwp, bool a_recalc)
        {
            InsertRouteWp(a_rwp, -1, a_recalc);
        }

        /// <summary>
        /// Inserts the point at the index (-1 or beyond the end: appends it).
        /// </summary>
        public void InsertRouteWp(RouteWaypoint a_rwp, int a_index, bool a_recalc)
        {
            a_rwp.IdParent = Mark.Id;
            if (a_index < 0 || a_index >= RWPs.Count)
                RWPs.Add(a_rwp);
            else
                RWPs.Insert(a_index, a_rwp);
            Renumber();
            if (a_recalc)
                NeedRecalc = true;
        }

        /// <summary>
        /// Inserts the point as a station: the index counts the stations, not the shape points.
        /// </summary>
        public void InsertNewStation(RouteWaypoint a_rwp, int a_stationIndex, bool a_recalc)
        {
            a_rwp.MakeStation();
            var stations = JustStations();
            int index = a_stationIndex < 0 || a_stationIndex >= stations.Count ? -1 : RWPs.IndexOf(stations[a_stationIndex]);
            InsertRouteWp(a_rwp, index, a_recalc);
        }

        /// <summary>
        /// Puts a mark into the route at the index: a point of this route is moved there (copied
        /// with a_copy), a point of another mark is copied as a new station. a_couldAdd is false
        /// when the mark has no position.
        /// </summary>
        public bool InsertOrMove(IMark a_mark, int a_index, bool a_copy, out bool a_couldAdd)
        {
            a_couldAdd = false;
            if (a_mark is RouteWaypoint own && RWPs.Contains(own) && !a_copy)
            {
                int from = RWPs.IndexOf(own);
                RWPs.RemoveAt(from);
                if (from < a_index)
                    a_index--;
                InsertRouteWp(own, a_index, true);
                a_couldAdd = true;
                return true;
            }
            RouteWaypoint rwp = ToStation(a_mark as IMarkPoint);
            if (rwp == null)
                return false;
            InsertRouteWp(rwp, a_index, true);
            a_couldAdd = true;
            return true;
        }

        /// <summary>
        /// Turns the route round: the last point comes first.
        /// </summary>
        public void RevertPoints()
        {
            RWPs.Reverse();
            Renumber();
            Mark.Navitrack = null;
            NeedRecalc = true;
            PointsChanged();
        }

        public void ClearPoints()
        {
            RWPs = new List<RouteWaypoint>();
            Mark.Navitrack = null;
            NeedRecalc = true;
        }

        public int CountPoints()
        {
            return RWPs.Count;
        }

        /// <summary>
        /// Writes the route; a full save writes its points and their count too.
        /// </summary>
        public Task Save(bool a_full)
        {
            if (Viewmodel == null)
                return Task.CompletedTask;
            if (a_full)
                Mark.CountPoints = RWPs.Count;
            Viewmodel.SaveMark(Mark);
            if (a_full)
                Viewmodel.SaveChildren(Mark.Id, RWPs);
            return Task.CompletedTask;
        }

        private static RouteWaypoint ToStation(IMarkPoint a_point)
        {
            if (a_point == null)
                return null;
            if (a_point is Waypoint wp)
                return wp.ToRwp;
            var rwp = a_point is RouteWaypoint r ? r.Clone : new RouteWaypoint
            {
                Name = (a_point as IMark)?.Name,
                Info = (a_point as IMark)?.Info,
                Lat = a_point.Lat,
                Lon = a_point.Lon,
                Alt = a_point.Alt,
                Datetime = a_point.Datetime
            };
            rwp.Id = 0;
            rwp.MakeStation();
            return rwp;
        }

        private void Renumber()
        {
            for (int i = 0; i < RWPs.Count; i++)
                RWPs[i].Pos = i + 1;
            PointsChanged();
        }

        /// <summary>
        /// Drops what was made from the points (the segments).
        /// </summary>
        partial void PointsChanged();
    }
}
