// Replacement for PointOfInterest of MapsforgeSharp.Core.Datastore: a tagged point on a layer.
using System.Collections.Generic;
using MapsforgeSharp.Core.Model;

namespace MapsforgeSharp.Core.Datastore
{
    public class PointOfInterest
    {
        public PointOfInterest(sbyte layer, IList<Tag> tags, LatLong position)
        {
            Layer = layer;
            Tags = tags;
            Position = position;
        }

        public sbyte Layer { get; }
        public IList<Tag> Tags { get; }
        public LatLong Position { get; }
    }
}
