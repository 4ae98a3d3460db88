using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A tile of a tile cache: the image (or other data) of one tile of a zoom level.
    /// </summary>
    public class MapTile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed(Name = "MapTileKey", Order = 1, Unique = true)]
        public int Zoom { get; set; }
        [Indexed(Name = "MapTileKey", Order = 2, Unique = true)]
        public int X { get; set; }
        [Indexed(Name = "MapTileKey", Order = 3, Unique = true)]
        public int Y { get; set; }
        public byte[] Tile { get; set; }
    }
}
