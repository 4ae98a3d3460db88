using System;
using System.Collections.Generic;
using Eto.Drawing;
using LanraVia.Geo;

namespace LanraVia.Tiles
{
    /// <summary>
    /// The web mercator tile grid: tiles and pixels of positions at a zoom level, and the tiles
    /// covering areas. The tile size in pixels (256 by default) is set with SetTileSize.
    /// </summary>
    public static partial class WebTiles
    {
        public const double MaxLatitude = 85.0511287798066;
        const double EarthCircumference = 40075016.686;

        static int _tileWidth = 256;
        static int _tileHeight = 256;

        public static void SetTileSize(int width, int height)
        {
            _tileWidth = width;
            _tileHeight = height;
        }

        /// <summary>
        /// Size of the whole world in pixels at the level, for tiles of the size.
        /// </summary>
        public static int GetPixelSize(int level, int tileSize)
        {
            return tileSize << level;
        }

        /// <summary>
        /// Metres on the ground of one tile at the level and latitude.
        /// </summary>
        public static double GetTileWidthMeter(int level, double latitude)
        {
            return EarthCircumference * Math.Cos(latitude * Math.PI / 180) / (1 << level);
        }

        static void ToTileXY(double latitude, double longitude, int level, out double x, out double y)
        {
            latitude = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, latitude));
            double n = 1 << level;
            x = (longitude + 180) / 360 * n;
            double rad = latitude * Math.PI / 180;
            y = (1 - Math.Log(Math.Tan(rad) + 1 / Math.Cos(rad)) / Math.PI) / 2 * n;
        }

        /// <summary>
        /// The north-west corner of the tile (fractions give points inside it).
        /// </summary>
        public static void FromXyToLatLon(double x, double y, int level, out double latitude, out double longitude)
        {
            double n = 1 << level;
            longitude = x / n * 360 - 180;
            latitude = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / n))) * 180 / Math.PI;
        }

        /// <summary>
        /// The pixel of the whole world image at the level.
        /// </summary>
        public static Point FromLatLngToPixel(double latitude, double longitude, int level)
        {
            ToTileXY(latitude, longitude, level, out double x, out double y);
            return new Point((int)Math.Floor(x * _tileWidth), (int)Math.Floor(y * _tileHeight));
        }

        /// <summary>
        /// The tile holding the position.
        /// </summary>
        public static WebTile FromLatLngToTile(double latitude, double longitude, int level)
        {
            ToTileXY(latitude, longitude, level, out double x, out double y);
            int max = (1 << level) - 1;
            return new WebTile(level, Math.Max(0, Math.Min(max, (int)Math.Floor(x))), Math.Max(0, Math.Min(max, (int)Math.Floor(y))));
        }

        static void TileRange(LocationArea area, int level, int border, out int x0, out int y0, out int x1, out int y1)
        {
            int max = (1 << level) - 1;
            ToTileXY(area.North, area.West, level, out double left, out double top);
            ToTileXY(area.South, area.East, level, out double right, out double bottom);
            x0 = Math.Max(0, (int)Math.Floor(left) - border);
            y0 = Math.Max(0, (int)Math.Floor(top) - border);
            x1 = Math.Min(max, (int)Math.Floor(right) + border);
            y1 = Math.Min(max, (int)Math.Floor(bottom) + border);
        }

        /// <summary>
        /// How many tiles of the level cover the degree area widened by border tiles.
        /// </summary>
        public static int TileListAreaCount(LocationArea area, int level, int border)
        {
            if (area == null || !area.IsDef)
                return 0;
            TileRange(area, level, border, out int x0, out int y0, out int x1, out int y1);
            return Math.Max(0, x1 - x0 + 1) * Math.Max(0, y1 - y0 + 1);
        }

        /// <summary>
        /// The tiles of the level covering the degree area widened by border tiles, row by row
        /// from the north-west, at most max of them.
        /// </summary>
        public static List<WebTile> TileListArea(LocationArea area, int level, int border, int max)
        {
            var tiles = new List<WebTile>();
            if (area == null || !area.IsDef)
                return tiles;
            TileRange(area, level, border, out int x0, out int y0, out int x1, out int y1);
            for (int y = y0; y <= y1; y++)
                for (int x = x0; x <= x1; x++)
                {
                    if (tiles.Count >= max)
                        return tiles;
                    tiles.Add(new WebTile(level, x, y));
                }
            return tiles;
        }
    }
}
