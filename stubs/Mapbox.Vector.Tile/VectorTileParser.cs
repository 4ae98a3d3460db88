// Replacement for VectorTileParser of Mapbox.Vector.Tile (not served): reads the layers of a
// Mapbox vector tile, handing on to the reader of the served NetTopologySuite.IO.VectorTiles.Mapbox.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetTopologySuite.IO.VectorTiles.Mapbox;

namespace Mapbox.Vector.Tile
{
    public static class VectorTileParser
    {
        /// <summary>
        /// The tile's position is known only when a layer is converted, so each layer keeps the
        /// tile's bytes; here they are read only for the layer names.
        /// </summary>
        public static List<VectorTileLayer> Parse(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] data = buffer.ToArray();
            var tile = new MapboxTileReader().Read(new MemoryStream(data), new NetTopologySuite.IO.VectorTiles.Tiles.Tile(0, 0, 0));
            return tile.Layers.Select(l => new VectorTileLayer(l.Name, data)).ToList();
        }
    }
}
