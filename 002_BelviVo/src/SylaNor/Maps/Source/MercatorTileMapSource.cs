/*
 * Provides a raster map source backed by Web Mercator tiles. Init reads the zoom limit and tile
 * size from the map item and sizes one pixel bitmap covering the globe at the deepest level.
 * Calibrate builds a Mercator projection over that bitmap. RenderTileAsync turns each requested
 * pixel tile into web tile indices and gets image bytes through the loader set by Setloader. It
 * either fetches one tile directly or, when reprojecting, stitches every covering web tile into
 * one bitmap. GetTilesFromParameters collects tiles for a zoom range around marks or the visible
 * area, and DrawQuickStaticMap fetches such a list while reporting progress.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using BelviVo.UI;
using SylaNor.Maps.Scene;
using SkiaSharp;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Represents a base class for a map source using mercator tiles.
    /// </summary>
    public partial class MercatorTileMapSource :RasterMapSource
    {
        /// <summary>
        /// Supplies raw tile bytes. It is set only through Setloader and may be null, in which case
        /// RenderTileAsync draws nothing beyond the base rendering.
        /// </summary>
        private ITileLoader _tileLoader;
        /// <summary>
        /// Single-entry list holding the whole globe as one pixel-unit area at level 0. It is built
        /// in Init and returned as the same instance by GetTileAreas.
        /// </summary>
        private List<LocationArea> _globe;

        public MapItem BaseMap() {
            return new MapItem {Name = "WebMercator", Url = "http://wwww.openstreetmap.org", Info = ""};
        }

        public void Setloader(ITileLoader loader) {
            _tileLoader = loader;
        }

        public override void Init(IMarkEx mm, IMapControlQvx1 map, ReportProgressDelegate progress)
        {
            var item = (MapItem) mm.Mark;
            MinLevel = 0;
            // A negative item value falls back to 18, not 0, so MaxLevel always ends in the range
            // 0 to 18.
            MaxLevel = item.MaxZoomLevel;
            if (MaxLevel < MinLevel)
                MaxLevel = 18;
            if (MaxLevel > 18)
                MaxLevel = 18;

            // Any Params text containing the character 2 anywhere selects 512-pixel tiles; empty
            // or other text keeps 256.
            OriginalTilePixelSize = string.IsNullOrEmpty(item.Params)
                ? new Size(256, 256)
                : item.Params.Contains("2")
                    ? new Size(512, 512)
                    : new Size(256, 256);
            // Full-resolution pixel extent at MaxLevel, which Calibrate, the globe area and the
            // index math in RenderTileAsync all read.
            BitmapSizePixel = new Rectangle(0, 0, WebTiles.GetPixelSize(MaxLevel, OriginalTilePixelSize.Width),
                WebTiles.GetPixelSize(MaxLevel, OriginalTilePixelSize.Height));

            base.Init(mm, map, progress);

            // Set after base.Init, so these world bounds are the values left in place once Init
            // returns.
            Boundingbox = LocationArea.World;
            ProjectionMap.ValidGeoArea = WebMercator.World;
            var size = BitmapSizePixel;
            // Constructor order is north, west, south, east, so north is the bitmap height and
            // south is 0.
            var globe = new LocationArea(size.Height, 0, 0, size.Width);
            globe.Level = 0;
            globe.Unit = eUnits.pixel;
            _globe = new List<LocationArea> {(globe)};
        }

    

        protected override void Calibrate()
        {
            var size = BitmapSizePixel;
            // Mercator calibration spans the full bitmap size; the interpolator is keyed by the
            // map item's name.
            CalibrationInfo calibration = CalibrationInfo.CreateMercator(size.Width, size.Height);
            ProjectionMap = new Proj4(calibration, 0);
            _calPointInterpolator = new CalibrationPointInterpolation(calibration, ProjectionMap, MarkEx.Mark.Name);
        }


        public override List<LocationArea> GetTileAreas()
        {
            // Returns null if Init has not run.
            return _globe;
        }

        public override void Dispose()
        {
            base.Dispose();
            // The base is disposed first; the loader field is left set after being disposed.
            var loader = _tileLoader;
            if (loader == null) return;
            loader.Dispose();
        }


        public override async Task<bool> RenderTileAsync(LocationArea tile, IGraphicsRendererImg32 graphics,
            Wj.FbB mainlayer, CancellationToken cancellationtoken)
        {
            // A false result from the base aborts with false; a missing loader still counts as
            // success.
            if (!await base.RenderTileAsync(tile, graphics, mainlayer, cancellationtoken))
                return false;

            if (_tileLoader == null)
                return true;

            // Example: West 512 and Width 256 give xIdx 2; with bitmap height 1024, North 1024 and
            // Height 256, yIdx is 0, so rows count from the top.
            var xIdx = (int) (tile.West / tile.Width);
            var yIdx = (int) ((BitmapSizePixel.Height - tile.North) / tile.Height);

            tile.WebTile = new WebTile(tile.Level, xIdx, yIdx);

            var size = BitmapSizePixel;
            // Pixel width of one tile at this level in full-resolution pixels. Example: MaxLevel
            // 18, level 17 gives size.Width >> 0, the full width; each level lower halves it.
            // Level equal to MaxLevel also gives the full width.
            var factor = (int) (size.Width >> Math.Max(0, MaxLevel - tile.Level - 1));

            // Example: at MaxLevel 18 and tile level 17 or 18, factor equals the full width and
            // Factor is 1.0; level 16 gives 0.5.
            tile.Factor = (double) factor / BitmapSizePixel.Width;
            if (_needReproject)
            {
                // Float copy of the source rectangle for DrawImage.
                RectangleF rect = new RectangleF((PointF) _sourceRect.Location, (SizeF) _sourceRect.Size);

                LocationArea tileMercator;
                // Pixel tiles are turned into latitude and longitude corners through the main
                // layer so the web tile math below works on geographic values; other tiles are
                // used as they are.
                if (tile.Unit == eUnits.pixel)
                {
                    var areatile = new LocationArea(tile.North, tile.West, tile.South, tile.East);
                    areatile.Unit = eUnits.pixel;
                    Coordinate latlng_nw =
                        (Coordinate) _mainLayer.PixelToCoordinate(areatile.Northwest);
                    Coordinate latlng_se =
                        (Coordinate) _mainLayer.PixelToCoordinate(areatile.Southeast);

                    tileMercator = new LocationArea(latlng_nw.Latitude, latlng_nw.Longitude, latlng_se.Latitude,
                        latlng_se.Longitude);
                }
                else
                {
                    tileMercator = tile;
                }

                // TileListArea and FromLatLngToPixel use the tile size set here, so it must match
                // the source before they are called; it is set back to 256 after the block and
                // before each early return.
                WebTiles.SetTileSize(OriginalTilePixelSize.Width, OriginalTilePixelSize.Height);
                var tileblocks = WebTiles.TileListArea(tileMercator, tile.Level, 0, 1000);
                // The 1000 passed above is also the rejection bound: no tiles, or 1000 or more,
                // fail the render.
                if (tileblocks.Count < 1 || tileblocks.Count >= 1000)
                {
                    WebTiles.SetTileSize(256, 256);
                    return false;
                }

                var upperLeft = WebTiles.FromLatLngToPixel(tileMercator.North, tileMercator.West, tile.Level);
                var lowerRight = WebTiles.FromLatLngToPixel(tileMercator.South, tileMercator.East, tile.Level);

                // Inclusive span: upperLeft (100,200) and lowerRight (355,455) give a 256 by 256
                // bitmap.
                var bitmapPixel = new Point(lowerRight.X - upperLeft.X + 1, lowerRight.Y - upperLeft.Y + 1);

                // An empty or inverted span draws nothing, yet the method still restores the tile
                // size and returns true.
                if (bitmapPixel.X > 0 && bitmapPixel.Y > 0)
                {
                    var bitmapRect = new Rectangle(0, 0, bitmapPixel.X, bitmapPixel.Y);
                    Wj.ABj bitmap = new Wj.ABj(bitmapPixel.X, bitmapPixel.Y);

                    // For every tilebox
                    foreach (WebTile tilebox in tileblocks)
                    {
                        // Checked before each fetch; the partly filled bitmap is dropped.
                        if (cancellationtoken.IsCancellationRequested)
                        {
                            WebTiles.SetTileSize(256, 256);
                            return false;
                        }

                        // Example: tile X 5, 256-pixel tiles and upperLeft.X 1200 give px 80.
                        int px = tilebox.X * OriginalTilePixelSize.Width - upperLeft.X;
                        int py = tilebox.Y * OriginalTilePixelSize.Height - upperLeft.Y;
                        var destRect = new Rectangle(px, py, OriginalTilePixelSize.Width,
                            OriginalTilePixelSize.Height);
                        // Web tiles lying entirely outside the stitched bitmap are not fetched.
                        if (!bitmapRect.Intersects(destRect))
                            continue;

                        var data = await _tileLoader.GetTile(tilebox.X, tilebox.Y, tile.Level, cancellationtoken,
                            false);

                        Wj.ABj boxBitmap;
                        // A fetch with no data is filled by an EmptyBitmap placeholder built from
                        // the first block's coordinates and the level.
                        if (data != null)
                            boxBitmap = new Wj.ABj(data);
                        else
                            boxBitmap = EmptyBitmap.Upd(tileblocks[0].X, tileblocks[0].Y, tile.Level);

                        // Copies the fetched tile into its slot of the stitched bitmap.
                        bitmap.MsN(boxBitmap, (RectangleF) destRect);
                    }

                    DrawImage(tile, graphics, rect, bitmap);
                }

                WebTiles.SetTileSize(256, 256);
            }
            else
            {
                // Direct path: the indices computed above address exactly one tile, whose bytes go
                // straight into the graphics.
                var data = await _tileLoader.GetTile(tile.WebTile.X, tile.WebTile.Y, tile.WebTile.Z,
                    cancellationtoken, false).ConfigureAwait(false);
                if (data != null)
                    graphics.SetImageData(data);
                else
                    graphics.Image = EmptyBitmap.Pps(OriginalTilePixelSize.Width);
            }

            // Runs for both paths, reading the loader's LastTileInfo and whatever image the
            // graphics now holds.
            DebugInfoLayer.RenderEqualizer(OriginalTilePixelSize.Width, _tileLoader.LastTileInfo,
                graphics.Image);
            return true;
        }


        /// <summary>
        /// Fetches every listed tile in order with no cancellation token; only a declined progress
        /// report or a loader error stops it early.
        /// </summary>
        public async Task DrawQuickStaticMap(List<WebTile> tiles, ReportProgressControl progress)
        {
            //reset
            progress.Restart();

            var tilecount = tiles.Count;
            var progressstep = 0;
            CancellationToken cancellationtoken = CancellationToken.None;

            foreach (WebTile tile in tiles)
            {
                progressstep++;

                byte[] data = await _tileLoader.GetTile(tile.X, tile.Y, tile.Z, cancellationtoken, true);

                // Integer percentage: tile 3 of 8 gives 37. An empty list never enters the loop,
                // so the division is never reached.
                if (!progress.ReportProgress(
                        "Load:" + progressstep + "/" + tilecount, eReportStatus.Processing,
                        progressstep * 100 / tilecount))
                {
                    progress.ReportProgress(AppResources.TextCancelled, eReportStatus.Finished, 0);
                    return;
                }

                // LastError is read after each fetch; any non-empty message ends the run with
                // Error status.
                string errormsg = _tileLoader.LastError;
                if (!string.IsNullOrEmpty(errormsg))
                {
                    progress.ReportProgress(errormsg, eReportStatus.Error, 0);
                    return;
                }

                if (data != null)
                {
                    // Short pause after each tile that returned data.
                    Thread.Sleep(10);
                }
            }

            progress.ReportProgress(AppResources.DialogOk + "lines:" + progressstep + " tiles",
                eReportStatus.Finished, 0);
        }

        /// <summary>
        /// Mode 2 uses visible waypoints, tracks and routes, mode 3 uses all waypoints plus route
        /// waypoints, and any other mode uses the current map area. IsLimitExceeded reports whether
        /// hardlimit was reached.
        /// </summary>
        public List<WebTile> GetTilesFromParameters(int minZ, int maxZ, int extendedTileLimit, int mode,
            ReportProgressControl progress, out bool IsLimitExceeded, int hardlimit = 10000)
        {
            int sumTiles = 0;
            progress.Restart();
            progress.ReportProgress("Analyze areas.", eReportStatus.Processing, 0);
            List<WebTile> resultList = new List<WebTile>();
            if (mode == 2)
            {
                Segment shortestRoutesAllLayersWPs = new Segment();
                // Hidden marks are skipped in this mode.
                foreach (IMarkEx item in _mapControl.GetLoadedMarks(LanraVia.Db.EnumsConsts.eDatatypes.waypoint))
                {
                    if (!item.Hidden)
                        shortestRoutesAllLayersWPs.Add(item.Mark as Waypoint);
                }

                if (shortestRoutesAllLayersWPs.Count > 0)
                    for (int zoomX = minZ; zoomX <= maxZ; ++zoomX)
                    {
                        // One width per zoom, taken at the first waypoint's latitude, is used for
                        // every point. Example: extendedTileLimit 1000 and width 250 give
                        // distPixels 4.
                        double pixelWidth =
                            WebTiles.GetTileWidthMeter(zoomX, shortestRoutesAllLayersWPs[0].Lat);
                        int distPixels = (int) (extendedTileLimit / pixelWidth);
                        resultList.AddRange(WebTiles.TileListPoints(shortestRoutesAllLayersWPs, zoomX, distPixels,
                            int.MaxValue));
                        // Checked only after a whole level is added, so the list can pass
                        // hardlimit by up to one level's tiles.
                        if (resultList.Count > hardlimit)
                            break;
                    }

                Segments shortestRoutesAllLayersRoutesTracks = new Segments();
                foreach (IMarkEx item in _mapControl.GetLoadedMarks(LanraVia.Db.EnumsConsts.eDatatypes.track))
                {
                    if (!item.Hidden)
                        shortestRoutesAllLayersRoutesTracks.AddRange((item as TrackEx).Track);
                }

                foreach (IMarkEx item in _mapControl.GetLoadedMarks(LanraVia.Db.EnumsConsts.eDatatypes.route))
                {
                    if (!item.Hidden)
                        shortestRoutesAllLayersRoutesTracks.AddRange((item as RouteEx).Track);
                }

                // The break below leaves only the zoom loop; the next segment still runs with
                // hardlimit minus the current count as its limit.
                foreach (var x in shortestRoutesAllLayersRoutesTracks)
                {
                    for (int zoomX = minZ; zoomX <= maxZ; ++zoomX)
                    {
                        if (x.Count > 0)
                        {
                            var pixelWidth = WebTiles.GetTileWidthMeter(zoomX, x[0].Lat);
                            var distPixels = (int)(extendedTileLimit / pixelWidth);
                            resultList.AddRange(WebTiles.TileListPolyline(x, zoomX, distPixels, hardlimit - resultList.Count));
                            if (resultList.Count > hardlimit) break;
                        }
                    }
                }
            }

            else if (mode == 3)
            {
                //Waypoints
                var shortestRoutesAllLayersWPR = new Segment();
                // No Hidden check here, so hidden waypoints and routes are included.
                foreach (var item in _mapControl.GetLoadedMarks(LanraVia.Db.EnumsConsts.eDatatypes.waypoint))
                {
                    shortestRoutesAllLayersWPR.Add(item.Mark as LanraVia.Db.Waypoint);
                }

                foreach (var item in _mapControl.GetLoadedMarks(LanraVia.Db.EnumsConsts.eDatatypes.route))
                {
                    // Adds the route's own waypoints rather than its track.
                    shortestRoutesAllLayersWPR.AddRange((item as RouteEx).RWPs);
                }

                if (shortestRoutesAllLayersWPR.Count > 0)
                    for (var zoomX = minZ; zoomX <= maxZ; ++zoomX)
                    {
                        var pixelWidth = WebTiles.GetTileWidthMeter(zoomX, shortestRoutesAllLayersWPR[0].Lat);
                        var distPixels = (int)(extendedTileLimit / pixelWidth);
                        resultList.AddRange(WebTiles.TileListPoints(shortestRoutesAllLayersWPR, zoomX, distPixels,
                            int.MaxValue));

                        if (resultList.Count > hardlimit) break;
                    }
            }
            else
            {
                int oldCount = 0;
                var area = _mapControl.CurrentMapDetail;
                // Each level is counted before it is added. Example: 9000 collected and a next
                // level of 2000 stops the loop, leaving oldCount 2000, so sumTiles is 11000 and
                // the limit counts as exceeded.
                for (int zoomX = minZ; zoomX <= maxZ && resultList.Count <= hardlimit; ++zoomX)
                {
                    oldCount = WebTiles.TileListAreaCount(area, zoomX, 0);
                    if (resultList.Count + oldCount > hardlimit)
                        break;
                    oldCount = 0;
                    resultList.AddRange(WebTiles.TileListArea(area, zoomX, 0, hardlimit));
                }

                sumTiles = resultList.Count + oldCount;
            }

            // Only the area mode sets sumTiles; for modes 2 and 3 it stays 0 and the collected
            // count is used instead.
            IsLimitExceeded = Math.Max(sumTiles, resultList.Count) >= hardlimit;
            return resultList;
        }
    }
}
