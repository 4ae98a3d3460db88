using LanraVia.Geo;
using LanraVia.Tiles;
using Xunit;

namespace BelviVo.Tests
{
    public class TilesTests
    {
        [Fact]
        public void PositionsFallInTheirWebTiles()
        {
            var tile = WebTiles.FromLatLngToTile(48.1372, 11.5756, 10);
            Assert.Equal((10, 544, 355), (tile.Z, tile.X, tile.Y));

            var area = tile.ToArea();
            Assert.True(area.IsPointIn(new Coordinate(48.1372, 11.5756), 0));
            Assert.Equal(360.0 / 1024, area.Width, 9);
            Assert.Equal(10, area.Level);

            // Tile edges are shared: the north of a tile is the south of the one above.
            Assert.Equal(new WebTile(10, 544, 354).South, tile.North, 9);

            WebTiles.SetTileSize(256, 256);
            var pixel = WebTiles.FromLatLngToPixel(tile.North, tile.West, 10);
            Assert.Equal((544 * 256, 355 * 256), (pixel.X, pixel.Y));
            Assert.Equal(256 << 10, WebTiles.GetPixelSize(10, 256));
        }

        [Fact]
        public void AreasAreCoveredByTheirTiles()
        {
            var area = new LocationArea(48.2, 11.4, 48.0, 11.8);
            var tiles = WebTiles.TileListArea(area, 12, 0, 1000);

            Assert.Equal(WebTiles.TileListAreaCount(area, 12, 0), tiles.Count);
            Assert.All(tiles, t => Assert.True(t.ToArea().IsIntersecting(area)));
            Assert.Equal(5, WebTiles.TileListArea(area, 12, 0, 5).Count);
            Assert.Equal(WebTiles.TileListAreaCount(area, 12, 1), WebTiles.TileListArea(area, 12, 1, 1000).Count);

            Assert.Equal(10, TileLevel.GetTileLevel(TileLevel.GetTileWidthDegree(10)));
            Assert.Equal(9, TileLevel.GetTileLevel(0.5));
        }
    }
}
