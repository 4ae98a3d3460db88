using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Tiles
{
    public static partial class WebTiles
    {
        /// <summary>
        /// The tiles of the level around the points, dist tiles in each direction, each tile
        /// once, at most max of them.
        /// </summary>
        public static List<WebTile> TileListPoints(IEnumerable<IMarkPoint> points, int level, int dist, int max)
        {
            var tiles = new HashSet<WebTile>();
            var list = new List<WebTile>();
            int last = (1 << level) - 1;
            foreach (var p in points)
            {
                var center = FromLatLngToTile(p.Lat, p.Lon, level);
                for (int y = Math.Max(0, center.Y - dist); y <= Math.Min(last, center.Y + dist); y++)
                    for (int x = Math.Max(0, center.X - dist); x <= Math.Min(last, center.X + dist); x++)
                    {
                        if (list.Count >= max)
                            return list;
                        var t = new WebTile(level, x, y);
                        if (tiles.Add(t))
                            list.Add(t);
                    }
            }
            return list;
        }

        /// <summary>
        /// The tiles of the level along the line (its points and the points between them, one
        /// per tile width), dist tiles around, at most max of them.
        /// </summary>
        public static List<WebTile> TileListPolyline(IList<IMarkPoint> line, int level, int dist, int max)
        {
            var points = new List<IMarkPoint>();
            double step = 360.0 / (1 << level) / 2;
            for (int i = 0; i < line.Count; i++)
            {
                points.Add(line[i]);
                if (i + 1 == line.Count)
                    break;
                var a = line[i];
                var b = line[i + 1];
                int n = (int)Math.Ceiling(Math.Max(Math.Abs(b.Lat - a.Lat), Math.Abs(b.Lon - a.Lon)) / step);
                for (int k = 1; k < n; k++)
                    points.Add(new Trackpoint { Lat = a.Lat + (b.Lat - a.Lat) * k / n, Lon = a.Lon + (b.Lon - a.Lon) * k / n });
            }
            return TileListPoints(points, level, dist, max);
        }
    }
}
