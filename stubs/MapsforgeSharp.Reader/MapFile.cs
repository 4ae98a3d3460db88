// Engine stand-in for MapFile of MapsforgeSharp.Reader, the reader of Mapsforge .map files: no
// served package reads that format, so opening a map file reports it as not supported.
using System;
using System.IO;
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Core.Model;

namespace MapsforgeSharp.Reader
{
    public class MapFile
    {
        public MapFile(Stream mapStream, string language)
        {
            throw new NotSupportedException("Mapsforge .map files are not supported: no map file reader is available.");
        }

        public BoundingBox BoundingBox { get; }

        public MapFileInfo MapFileInfo { get; }

        public MapReadResult ReadMapData(Tile tile)
        {
            throw new NotSupportedException("Mapsforge .map files are not supported: no map file reader is available.");
        }

        public void Close()
        {
        }
    }
}
