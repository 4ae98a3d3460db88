using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Tiles;

namespace SylaNor.Maps.Source
{
    public partial class MercatorTileMapSource : ICacheLayer
    {
        const double KmPerDegree = 111.32;

        /// <summary>
        /// The web tiles of the levels minz..maxz that cover a region: region 0 is the square of
        /// radius km around the map cursor, any other region the visible map area. Stops at
        /// maxtiles tiles and then reports that the limit was reached.
        /// </summary>
        public List<WebTile> GetTiles(int minz, int maxz, int radius, int region, ReportProgressDelegate progress, out bool limitreached, int maxtiles)
        {
            limitreached = false;
            double north, west, south, east;
            if (region == 0)
            {
                var center = _mapControl.GeoCursor;
                double dLat = radius / KmPerDegree;
                double dLon = radius / (KmPerDegree * Math.Max(0.01, Math.Cos(center.Latitude * Math.PI / 180)));
                north = center.Latitude + dLat;
                south = center.Latitude - dLat;
                west = center.Longitude - dLon;
                east = center.Longitude + dLon;
            }
            else
            {
                var area = _mapControl.CurrentMapDetail;
                north = area.North;
                south = area.South;
                west = area.West;
                east = area.East;
            }

            var tiles = new List<WebTile>();
            for (int z = minz; z <= maxz; z++)
            {
                progress?.Invoke("", eReportStatus.Progress, maxz > minz ? (z - minz) * 100 / (maxz - minz) : 100);
                int x0 = TileX(west, z), x1 = TileX(east, z);
                int y0 = TileY(north, z), y1 = TileY(south, z);
                for (int x = x0; x <= x1; x++)
                {
                    for (int y = y0; y <= y1; y++)
                    {
                        if (tiles.Count >= maxtiles)
                        {
                            limitreached = true;
                            return tiles;
                        }
                        tiles.Add(new WebTile(z, x, y));
                    }
                }
            }
            return tiles;
        }

        /// <summary>
        /// Column of the web tile at a longitude.
        /// </summary>
        static int TileX(double longitude, int z)
        {
            int n = 1 << z;
            int x = (int)Math.Floor((longitude + 180) / 360 * n);
            return Math.Max(0, Math.Min(n - 1, x));
        }

        /// <summary>
        /// Row of the web tile at a latitude, counted from the north.
        /// </summary>
        static int TileY(double latitude, int z)
        {
            int n = 1 << z;
            double lat = Math.Max(-85.0511, Math.Min(85.0511, latitude)) * Math.PI / 180;
            int y = (int)Math.Floor((1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * n);
            return Math.Max(0, Math.Min(n - 1, y));
        }

        /// <summary>
        /// Loads the tiles through the map's tile loader, which keeps them in its cache.
        /// </summary>
        public async Task Fill(List<WebTile> tiles, ReportProgressDelegate progress)
        {
            if (_tileLoader == null || tiles == null)
                return;
            for (int i = 0; i < tiles.Count; i++)
            {
                var tile = tiles[i];
                await _tileLoader.GetTile(tile.X, tile.Y, tile.Z, CancellationToken.None).ConfigureAwait(false);
                progress?.Invoke("", eReportStatus.Progress, (i + 1) * 100 / tiles.Count);
            }
            progress?.Invoke("", eReportStatus.Finished, 100);
        }
    }
}
