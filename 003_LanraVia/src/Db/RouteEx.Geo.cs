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

        partial void PointsChanged()
        {
            _track = null;
        }
    }
}
