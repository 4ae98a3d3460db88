using System;
using System.Threading;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// Delivers the encoded images of web-mercator tiles (from a server, a cache, a file or
    /// computed).
    /// </summary>
    public interface ITileLoader : IDisposable
    {
        /// <summary>
        /// The message of the last failure.
        /// </summary>
        string LastError { get; }

        /// <summary>
        /// Where the last tile came from, for the debug tile info.
        /// </summary>
        string LastTileInfo { get; }

        /// <summary>
        /// The encoded image of the tile, or null.
        /// </summary>
        Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancel, bool nolabels = false);
    }
}
