// Replacement for Way of MapsforgeSharp.Core.Datastore: a tagged way on a layer, as one or more
// polylines (an area's outer ring first, then its inner rings).
using System.Collections.Generic;
using MapsforgeSharp.Core.Model;

namespace MapsforgeSharp.Core.Datastore
{
    public class Way
    {
        public Way(sbyte layer, IList<Tag> tags, LatLong[][] latLongs)
        {
            Layer = layer;
            Tags = tags;
            LatLongs = latLongs;
        }

        public sbyte Layer { get; }
        public IList<Tag> Tags { get; }
        public LatLong[][] LatLongs { get; }
    }
}
