using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanraVia.Tiles
{
    /// <summary>
    /// A map layer with a tile cache that can be filled from its server.
    /// </summary>
    public interface ICacheLayer
    {
        /// <summary>
        /// The tiles of the levels minz..maxz that cover the region (0: around the cursor by the
        /// radius, else the visible area), at most maxtiles.
        /// </summary>
        List<WebTile> GetTiles(int minz, int maxz, int radius, int region, ReportProgressDelegate progress, out bool limitreached, int maxtiles);

        /// <summary>
        /// Loads the tiles into the cache.
        /// </summary>
        Task Fill(List<WebTile> tiles, ReportProgressDelegate progress);
    }
}
