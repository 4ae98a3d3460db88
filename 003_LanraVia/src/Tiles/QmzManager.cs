using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Tiles
{
    /// <summary>
    /// Reads and writes the packaged (encrypted) tile map. Its file format is not known here, so
    /// opening a package for reading or writing fails with NotSupportedException.
    /// </summary>
    public class QmzManager : ITileLoader
    {
        /// <summary>
        /// Opens a package for reading with the key.
        /// </summary>
        public QmzManager(Stream a_stream, MapItem a_map, string a_key, ReportProgressDelegate a_progress)
        {
            a_stream?.Dispose();
            throw new NotSupportedException("QMZ packages are not supported");
        }

        /// <summary>
        /// Creates a package of the map, protected by the key.
        /// </summary>
        public QmzManager(Stream a_stream, string a_key, MapItem a_map, ReportProgressDelegate a_progress)
        {
            a_stream?.Dispose();
            throw new NotSupportedException("QMZ packages are not supported");
        }

        public MapItem MapInfo { get; }

        public string LastError { get; }

        public string LastTileInfo { get; }

        public void AddTile(byte[] a_data, WebTile a_tile)
        {
            throw new NotSupportedException("QMZ packages are not supported");
        }

        public Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancel, bool nolabels = false)
        {
            return Task.FromResult<byte[]>(null);
        }

        public void Dispose()
        {
        }
    }
}
