using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Db
{
    public partial class RouteEx
    {
        private Segments _track;

        /// <summary>
        /// The way of the route: the calculated way, or straight lines between the points while
        /// it is not calculated.
        /// </summary>
        public Segments Track
        {
            get
            {
                if (_track == null)
                {
                    var segment = new Segment();
                    foreach (IMarkPoint p in (IEnumerable<IMarkPoint>)Mark.Navitrack ?? RWPs)
                        segment.Add(p);
                    _track = new Segments { segment };
                }
                return _track;
            }
        }

        public LocationArea BoundingBox => RWPs.Count == 0 ? null : new LocationArea(RWPs.Cast<IMarkPoint>().Concat(Mark.Navitrack ?? new List<Trackpoint>()).ToList());

        /// <summary>
        /// The way to the point of the way with the index and from it to the end; with the name
        /// of a route point.
        /// </summary>
        public string PointInfo(int a_index)
        {
            var points = Track.SelectMany(s => s).ToList();
            if (a_index < 0 || a_index >= points.Count)
                return "";
            double before = 0, after = 0;
            for (int i = 1; i < points.Count; i++)
            {
                double d = Calculations.CalcDistanceMeter(points[i - 1].Coordinate, points[i].Coordinate);
                if (i <= a_index)
                    before += d;
                else
                    after += d;
            }
            string info = Units.ToStringDist(before) + " / " + Units.ToStringDist(after);
            return points[a_index] is RouteWaypoint rwp && !string.IsNullOrEmpty(rwp.Name) ? rwp.Name + " " + info : info;
        }

        partial void PointsChanged()
        {
            _track = null;
        }
    }
}
