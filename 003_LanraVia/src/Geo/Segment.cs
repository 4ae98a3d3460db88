using System.Collections.Generic;
using LanraVia.Db;

namespace LanraVia.Geo
{
    /// <summary>
    /// The points of one line of a track, route or drawing, in order.
    /// </summary>
    public partial class Segment : List<IMarkPoint>
    {
        public Segment()
        {
        }

        public Segment(IEnumerable<IMarkPoint> points)
            : base(points)
        {
        }

        /// <summary>
        /// This line as the only one of a list.
        /// </summary>
        public Segments AsSegments()
        {
            return new Segments { this };
        }
    }
}
