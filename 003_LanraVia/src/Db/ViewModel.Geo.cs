using LanraVia.Geo;

namespace LanraVia.Db
{
    public partial class ViewModel
    {
        /// <summary>
        /// The cached tile of the web tile area.
        /// </summary>
        public MapTile GetMapTile(LocationArea a_tile)
        {
            var tile = a_tile.WebTile;
            return GetMapTile(tile.Z, tile.X, tile.Y);
        }

        public void SaveMapTile(LocationArea a_tile, byte[] a_data)
        {
            var tile = a_tile.WebTile;
            SaveMapTile(tile.Z, tile.X, tile.Y, a_data);
        }
    }
}
