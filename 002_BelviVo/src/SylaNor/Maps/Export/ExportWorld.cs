/*
 * Exports the base map as printed or saved pages of tiles in two passes chosen by Run. Prepare
 * picks a quadtree level by counting, level by level, the tiles that cover the first page. It then
 * collects each page's tiles at that level, derives the grid size and pixel offsets, renders a
 * preview tile and outlines the pages on the preview drawing. Export reads the Tiles, Rows and
 * Columns that Prepare stored on the same parameter, renders each tile in row-major order and
 * hands it to the preparation's tile action. It reports progress and stops when the report signals
 * cancellation.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Tiles;
using BelviVo;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wj;

namespace SylaNor.Maps.Export
{
    class ExportWorld
    {
        /// <summary>
        /// Supplies the basemap layer, the geo cursor and the preview layer lookup, and is handed
        /// to every GlobeTile that renders.
        /// </summary>
        IMapControlQvx1 _mapControl;

        public ExportWorld(IMapControlQvx1 mapControl)
        {
            _mapControl = mapControl;
        }

        /// <summary>
        /// The caller must run the prepare pass first, because Export indexes page grids that only
        /// Prepare fills.
        /// </summary>
        public async Task Run(MapExportParameter parameter, bool prepare)
        {
            if (prepare)
                await Prepare(parameter);
            else
                await Export(parameter);
        }

        async Task Prepare(MapExportParameter parameter)
        {
            parameter.Status = ExportStatus.Preparing;
            LocationArea cursorTile = null;

            FbB baselayer = (FbB)_mapControl.Layer.Basemap;
            // With no basemap the method returns with Status still at Preparing.
            if (baselayer == null)
                return;

            parameter.CreatePages(baselayer);
            Preparation preparation = parameter.Prepare;
            if (preparation.Pages.Count == 0)
                return;

            int maxTiles = parameter.Prepare.Limits.MaxTiles;
            int sameSizeLevel = baselayer.MinLevel;
            int bestLevel = baselayer.MinLevel;
            int exportLevel = baselayer.MinLevel;
            // Starts high so the first level with tiles always wins; the <= comparison lets a
            // later level win a tie. With a target of 30 and counts 8, 32 and 128, the differences
            // are 22, 2 and 98, so the level giving 32 is kept.
            int bestDifference = 100;
            int targetTileCount = 30;
            Preparation.Page firstPage = preparation.Pages.First();
            List<LocationArea> rootTiles = baselayer.GetTileAreas();

            for (int level = parameter.QmzMinLevel; level <= parameter.ExportLevel; level++)
            {
                List<LocationArea> levelTiles = new List<LocationArea>();
                foreach (LocationArea tile in rootTiles)
                    CollectTilesAtLevel(tile, firstPage.areapixel, level, ref levelTiles, maxTiles);

                // Deeper levels only have more tiles, so the search stops at the first level over
                // the limit.
                if (levelTiles.Count > maxTiles)
                    break;

                if (levelTiles.Count > 0)
                {
                    var tileSize = baselayer.OriginalTilePixelSize;
                    if (levelTiles[0].IsSameSize(tileSize.Width, tileSize.Height))
                        sameSizeLevel = level;

                    int difference = Math.Abs(levelTiles.Count - targetTileCount);
                    if (difference <= bestDifference)
                    {
                        bestDifference = difference;
                        bestLevel = level;
                    }
                }
            }

            if (parameter.Format == MapExportFormat.Printer)
            {
                exportLevel = bestLevel;
                parameter.PrintResolutionFactor = 1d;
            }
            else if (SylaNor.Maps.Source.MapSourceExtensions.IsCommonTileMap(baselayer))
            {
                exportLevel = parameter.ExportLevel;
            }
            else
            {
                exportLevel = sameSizeLevel;
                // Turns a percentage into a factor, so 150 gives 1.5; the other branches leave
                // out_exportscale unchanged.
                preparation.out_exportscale = parameter.ExportScalePercent / 100f;
            }

            double factor = 0d;
            foreach (Preparation.Page page in preparation.Pages)
            {
                List<LocationArea> tiles = new List<LocationArea>();
                foreach (LocationArea tile in baselayer.GetTileAreas())
                    CollectTilesAtLevel(tile, page.areapixel, exportLevel, ref tiles, maxTiles);

                // Because collection stops just after the limit, a count above maxTiles means the
                // page cannot be covered at this level.
                if (tiles.Count > maxTiles)
                    throw new Exception(AppResources.PrintErrorTooMuch);

                // LINQ sorting is stable, so this orders tiles by North descending and then West
                // ascending: top row first, left to right, with Tiles[0] at the top left.
                page.Tiles = tiles.OrderBy(t => t.West).OrderByDescending(t => t.North).ToList();
                List<LocationArea> firstColumn = page.Tiles.Where(t => t.West == page.Tiles[0].West).ToList();
                List<LocationArea> firstRow = page.Tiles.Where(t => t.North == page.Tiles[0].North).ToList();
                // Tiles sharing the first tile's North form the first row, so their count is the
                // column count; the tiles sharing its West give the row count.
                page.Columns = firstRow.Count;
                page.Rows = firstColumn.Count;

                // The scale factor comes from rendering the first tile of the first page once; a
                // zero result falls back to 1. The (int) casts truncate the scaled tile size.
                if (factor == 0d)
                {
                    LocationArea firstTile = page.Tiles[0];
                    await new GlobeTile(firstTile, QvxApp.Settings.Maps.TileSegmentCount, _mapControl).GetGraphicsAsync(parameter, true);
                    factor = firstTile.Factor;
                    preparation.level = firstTile.Level;
                    if (factor == 0d)
                        factor = 1d;

                    double tileWidth = firstTile.Width * factor;
                    double tileHeight = firstTile.Height * factor;
                    preparation.TileWidth = (int)tileWidth;
                    preparation.TileHeight = (int)tileHeight;
                }

                // Offset of the page inside its tile grid in output pixels. With page West 300,
                // tile West 256, factor 2 and scale 1, the offset is 88.
                page.out_offset_x = (page.areapixel.West - page.Tiles[0].West) * factor * preparation.out_exportscale;
                page.out_offset_y = (page.Tiles[0].North - page.areapixel.North) * factor * preparation.out_exportscale;
                page.out_pixel_w = page.areapixel.Width * factor * preparation.out_exportscale;
                page.out_pixel_h = page.areapixel.Height * factor * preparation.out_exportscale;

                if (cursorTile == null)
                {
                    float cursorX;
                    float cursorY;
                    baselayer.CoordinateToPixel(_mapControl.GeoCursor, out cursorX, out cursorY);
                    // The cursor's Y is flipped against the bitmap height before the point test,
                    // and the search stops once a page contains it.
                    cursorTile = page.Tiles.FirstOrDefault(t => t.IsPointIn(baselayer.BitmapSizePixel.Height - cursorY, cursorX, 0d));
                }

                // A false result ends the loop, so later pages keep no tiles from this pass.
                if (!preparation.WMO())
                    break;
            }

            Preparation.Page centerPage = preparation.Pages[0];
            // Without a cursor tile the middle of the first page is used: 3 rows by 4 columns
            // gives 12/2 - 4/2 = 4, the first tile of the second row.
            LocationArea previewTile = cursorTile ?? centerPage.Tiles[centerPage.Rows * centerPage.Columns / 2 - centerPage.Columns / 2];
            IGraphicsRendererImg32 renderer = await new GlobeTile(previewTile, QvxApp.Settings.Maps.TileSegmentCount, _mapControl).GetGraphicsAsync(parameter, false);
            parameter.Prepare.TestImage = renderer.Image.J6F(preparation.out_exportscale, true);
            parameter.EstimateResolutionFactorForMaxAreapixel();

            // Old outlines are cleared so each preparation shows only the current pages.
            parameter.PreviewDrawing.ClearPoints();
            for (int pageIndex = 0; pageIndex < preparation.Pages.Count; pageIndex++)
            {
                LocationArea pageArea = SylaNor.Maps.Source.MapSourceExtensions.AreaToPixel(baselayer, preparation.Pages[pageIndex].areapixel);
                parameter.PreviewDrawing.AddEntity(DrawingEntity.CreatePrintPage(pageArea, string.Format("Page {0}/{1}", pageIndex + 1, preparation.Pages.Count)));
            }

            FbB previewLayer = _mapControl.Layer.GetContainingMapLayer(parameter.PreviewDrawing);
            // The change is applied only when some layer holds the preview drawing.
            if (previewLayer != null)
                previewLayer.ApplyChange(parameter.PreviewDrawing, WhatsChanging.Entities);
        }

        async Task Export(MapExportParameter parameter)
        {
            parameter.Status = ExportStatus.BeginExporting;
            parameter.ReportProgress("Exporting", eReportStatus.Progress, 1);

            // Inflating the tile count by 1.2 leaves headroom after the tiles. With 50 tiles,
            // total is 60 and step about 1.67, so the last tile reports about 83.
            float total = parameter.Prepare.Pages.Sum(p => p.Tiles.Count) * 1.2f;
            float step = 100f / total;
            float progress = 0f;

            for (int pageIndex = 0; pageIndex < parameter.Prepare.Pages.Count; pageIndex++)
            {
                Preparation.Page page = parameter.Prepare.Pages[pageIndex];
                for (int row = 0; row < page.Rows; row++)
                {
                    for (int column = 0; column < page.Columns; column++)
                    {
                        int index = row * page.Columns + column;
                        IGraphicsRendererImg32 renderer = await new GlobeTile(page.Tiles[index], QvxApp.Settings.Maps.TileSegmentCount, _mapControl).GetGraphicsAsync(parameter, false);

                        // A tile with no WebTile gets one derived from the top-left tile: same
                        // zoom, X plus column and Y plus row.
                        if (page.Tiles[0].WebTile != null && page.Tiles[index].WebTile == null)
                            page.Tiles[index].WebTile = new WebTile(page.Tiles[0].WebTile.Z, page.Tiles[0].WebTile.X + column, page.Tiles[0].WebTile.Y + row);

                        parameter.Prepare.ProcessTileAction(renderer.Image, column, row, pageIndex, page.Tiles[index].WebTile);

                        progress += step;
                        // Progress never reports below 1.
                        if (progress < 1f)
                            progress = 1f;

                        // A false return from ReportProgress means the user cancelled, so the
                        // export stops after a final Finished report.
                        if (!parameter.ReportProgress("", eReportStatus.Progress, (int)progress))
                        {
                            parameter.ReportProgress(AppResources.TextCancelled, eReportStatus.Finished, 0);
                            parameter.Status = ExportStatus.Cancelled;
                            return;
                        }
                    }
                }
            }

            parameter.Status = ExportStatus.Success;
        }

        /// <summary>
        /// Descends through quads until a tile is narrower than maxWidth and throws once more than
        /// 500 tiles are held. The fourth int is only passed down the recursion.
        /// </summary>
        void CollectTilesBySize(LocationArea area, LocationArea bounds, int maxWidth, int unused, ref List<LocationArea> tiles)
        {
            if (tiles.Count > 500)
                throw new Exception("Too many tiles");

            if (!area.IsIntersecting(bounds))
                return;

            if (area.Width < maxWidth)
            {
                tiles.Add(area);
                return;
            }

            foreach (LocationArea quad in area.Quads)
                CollectTilesBySize(quad, bounds, maxWidth, unused, ref tiles);
        }

        void CollectTilesAtLevel(LocationArea area, LocationArea bounds, int level, ref List<LocationArea> tiles, int maxTiles)
        {
            if (tiles == null)
                return;

            // Adding stops once the count exceeds maxTiles, leaving at most maxTiles + 1 tiles so
            // callers can detect overflow with >.
            if (tiles.Count > maxTiles)
                return;

            if (!area.IsIntersecting(bounds))
                return;

            if (area.Level == level)
            {
                tiles.Add(area);
                return;
            }

            // Areas already deeper than the target level add nothing.
            if (area.Level < level)
            {
                foreach (LocationArea quad in area.Quads)
                    CollectTilesAtLevel(quad, bounds, level, ref tiles, maxTiles);
            }
        }
    }
}
