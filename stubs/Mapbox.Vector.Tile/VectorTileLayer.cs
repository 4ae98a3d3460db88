// Replacement for VectorTileLayer of Mapbox.Vector.Tile (not served): one layer of a Mapbox vector
// tile, converted to GeoJSON through the served NetTopologySuite.IO.VectorTiles.Mapbox.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeoJSON.Net.Feature;
using GeoJSON.Net.Geometry;
using NetTopologySuite.IO.VectorTiles.Mapbox;
using Nts = NetTopologySuite.Geometries;

namespace Mapbox.Vector.Tile
{
    public class VectorTileLayer
    {
        private readonly byte[] _tileData;

        internal VectorTileLayer(string name, byte[] tileData)
        {
            Name = name;
            _tileData = tileData;
        }

        public string Name { get; }

        /// <summary>
        /// The layer's lines in degrees for tile x, y at zoom z; each part of a multi-line becomes
        /// a feature of its own. Other geometries are left out.
        /// </summary>
        public FeatureCollection ToGeoJSON(int x, int y, int z)
        {
            var tile = new MapboxTileReader().Read(new MemoryStream(_tileData), new NetTopologySuite.IO.VectorTiles.Tiles.Tile(x, y, z));
            var collection = new FeatureCollection();
            foreach (var feature in tile.Layers.First(l => l.Name == Name).Features)
            {
                var properties = feature.Attributes.GetNames().ToDictionary(n => n, n => feature.Attributes[n]);
                var geometry = feature.Geometry;
                for (int i = 0; i < geometry.NumGeometries; i++)
                {
                    if (geometry.GetGeometryN(i) is Nts.LineString line)
                    {
                        var positions = line.Coordinates.Select(c => (IPosition)new Position(c.Y, c.X));
                        collection.Features.Add(new Feature(new LineString(positions), properties));
                    }
                }
            }
            return collection;
        }
    }
}
