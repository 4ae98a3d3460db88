using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Db
{
    public partial class TrackEx
    {
        private Segments _track;

        /// <summary>
        /// The points as segments: a point with Fp starts a new segment. The map tools edit the
        /// segments; saving takes the points back from them.
        /// </summary>
        public Segments Track
        {
            get
            {
                if (_track == null)
                {
                    _track = new Segments();
                    Segment segment = null;
                    foreach (var p in Points)
                    {
                        if (segment == null || p.Fp)
                        {
                            segment = new Segment();
                            _track.Add(segment);
                        }
                        segment.Add(p);
                    }
                }
                return _track;
            }
            set => _track = value;
        }

        public LocationArea BoundingBox => CountPoints() == 0 ? null : new LocationArea(Points.Cast<IMarkPoint>().ToList());

        partial void PointsChanged()
        {
            _track = null;
        }

        partial void SyncPointsFromTrack()
        {
            if (_track == null)
                return;
            var points = new List<Trackpoint>();
            foreach (Segment segment in _track)
            {
                bool first = points.Count > 0;
                foreach (var p in segment.OfType<Trackpoint>())
                {
                    p.Fp = first;
                    first = false;
                    points.Add(p);
                }
            }
            _points = points;
        }
    }
}
