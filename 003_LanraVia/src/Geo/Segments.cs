using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Geo
{
    /// <summary>
    /// The lines of a track or route (a track is split where recording paused); points are
    /// counted through all of them.
    /// </summary>
    public partial class Segments : List<Segment>
    {
        public Segments()
        {
        }

        public Segments(IEnumerable<Segment> segments)
            : base(segments)
        {
        }

        public int CountPoints => this.Sum(s => s.Count);
    }
}
