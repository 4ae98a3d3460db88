// Replacement for MapReadResult of MapsforgeSharp.Core.Datastore: the ways and points of interest
// read for one tile.
using System.Collections.Generic;

namespace MapsforgeSharp.Core.Datastore
{
    public class MapReadResult
    {
        public IList<PointOfInterest> PointOfInterests { get; } = new List<PointOfInterest>();
        public IList<Way> Ways { get; } = new List<Way>();
    }
}
