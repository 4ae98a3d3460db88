/*
 * Serves a raster picture file as a map source. ReadMapInfoFile gives an uncalibrated map the
 * picture's pixel size. Init must run before RenderTileAsync, because it builds the page cache
 * that rendering reads from. Init then sets the bitmap and tile sizes before calling the base
 * Init. RenderTileAsync first asks the base class whether to draw, then fetches a cache page for
 * the source rectangle and either reprojects it onto the tile or copies it straight in.
 */
using System;
using Eto;
using Eto.Forms;
using Eto.Drawing;
using SkiaSharp;
using Wj;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using GR = System.Drawing;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source {
    public class StandardRasterMapReader: RasterMapSource {

        private BitmapPageCache _cache;
        private string _sourceBitmapPath;
        private int _bpp;

        /// <summary>
        /// A reader of the picture file; bpp is its bits per sample, 0 when not known.
        /// </summary>
        public StandardRasterMapReader(string path, int bpp) {
            _sourceBitmapPath = path;
            _bpp = bpp;
            }

        public void ReadMapInfoFile(MapItem mapfile) {
            // Maps that are already calibrated keep their values; only uncalibrated ones are
            // measured from the file.
            if(mapfile.Calibration.IsCalibrated)
                return;

            var bmp = System.Drawing.Image.FromFile(_sourceBitmapPath);

            mapfile.Calibration.PixelWidth = bmp.Width;
            mapfile.Calibration.PixelHeight= bmp.Height;

            // Runs after the pixel size is set.
            mapfile.SetDefaultScale();
            }

        override public void Dispose() {
            base.Dispose();
            // The null check covers a reader whose Init never ran, so no cache exists.
            _cache?.Dispose();
            }

        public override void Init(IMarkEx mapitem, IMapControlQvx1 mapcontrol, ReportProgressDelegate reportprogress) {
            // Built first because the lines below read their sizes from it.
            _cache = new BitmapPageCache(_sourceBitmapPath, mapcontrol, reportprogress, this, _bpp, 1000);
            
            // Size of bitmap
            BitmapSizePixel = new Eto.Drawing.Rectangle(_cache.BitmapSize);

            // Size of original tile in Pixels at 100% Zoom
            var tilearea = GetTileAreas()[0];
            // The loop below halves both sides until neither exceeds 500, e.g. 1200x800 becomes
            // 600x400, then 300x200.
            OriginalTilePixelSize = new Size((int)tilearea.Width, (int)tilearea.Height);

            // Size should not exceed 500 pixel
            while(OriginalTilePixelSize.Height > 500 || OriginalTilePixelSize.Width > 500)
                OriginalTilePixelSize /= 2;

            base.Init(mapitem, mapcontrol, reportprogress);
            }

        public override async System.Threading.Tasks.Task<bool> RenderTileAsync(LocationArea tile, IGraphicsRendererImg32 graphics, FbB mainlayer, System.Threading.CancellationToken cancellationtoken) {
            // When the base class declines the tile, no page is fetched.
            if(!await base.RenderTileAsync(tile, graphics, mainlayer, cancellationtoken)) 
                return false;

            double factor;
            ABj page = _cache.GetRect((RectangleF)_sourceRect, _isOverlay, out factor);

            if(page == null)
                return false;

            // With reprojection, DrawImage maps the page onto the tile.
            if(_needReproject)
                DrawImage(tile, graphics, (RectangleF)_sourceRect, page);
            else {
                // When the map does not need any displacenent, it can be drawned on the first raster layer directly...
                ((ABj)graphics.Image).gso(page);
                }

            // Logging
            DebugInfoLayer.RenderEqualizer(OriginalTilePixelSize.Width, $"{_sourceRect.Left}/{_sourceRect.Top} - {_sourceRect.Width}", graphics.Image);

            // The cache's factor is recorded on the tile only after a successful draw.
            tile.Factor = factor;

            return true;
            }
        }
    }
