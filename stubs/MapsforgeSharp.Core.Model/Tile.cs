// Replacement for Tile of MapsforgeSharp.Core.Model: a map tile by its numbers and zoom level.
namespace MapsforgeSharp.Core.Model
{
    public class Tile
    {
        public Tile(int tileX, int tileY, sbyte zoomLevel, int tileSize)
        {
            TileX = tileX;
            TileY = tileY;
            ZoomLevel = zoomLevel;
            TileSize = tileSize;
        }

        public int TileX { get; }
        public int TileY { get; }
        public sbyte ZoomLevel { get; }
        public int TileSize { get; }
    }
}
