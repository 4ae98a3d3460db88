using System;
using System.IO;
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Core.Model;
using MapsforgeSharp.Reader;

namespace QvxMapsforge
{
    /// <summary>
    /// An open Mapsforge map file, read tile by tile.
    /// </summary>
    public class MapsforgeMap : IDisposable
    {
        MapFile _mapFile;

        public MapsforgeMap(Stream stream)
        {
            _mapFile = new MapFile(stream, null);
        }

        public MapReadResult GetTileData(int x, int y, int zoom)
        {
            return _mapFile.ReadMapData(new Tile(x, y, (sbyte)zoom, 256));
        }

        public void Dispose()
        {
            _mapFile?.Close();
            _mapFile = null;
        }
    }
}
