/*
 * Reads a pixel grid from a file and builds a pyramid of copies, each half the width and height of
 * the one before, until one is no wider than a limit. Cut-outs are then served from the level that
 * fits the requested width, together with the scale of that level. BitmapPageCache reads the file
 * and sets the grid size, its generic inner class builds the levels and cuts out the rectangles,
 * and the outer GetRect only forwards to it. DebugInfoLayer takes its levels and bounds from its
 * main layer and adds a magenta outline of the tile area to its scene.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using BelviVo;
using Eto.Drawing;

namespace SylaNor.Maps.Source
{
    public class BitmapPageCache : IDisposable
    {
        interface IBitmapPageCacheX
        {
            Wj.ABj GetRect(RectangleF v1, bool makegrids, out double scaling);
        }
        IBitmapPageCacheX _cache = null;
        class BitmapPageCacheX<T> : IBitmapPageCacheX where T:struct
        {
            public BitmapPageCacheX(T[,] bitmap, int bpp, IMapControlQvx1 mapcontrol, ReportProgressDelegate progress, Wj.FbB mapsource, int MaxPageWidth)
            {
                _maxWidthPage = MaxPageWidth;
                _bbp = bpp;
                _pages = new List<T[,]>();
                var v1 = bitmap;

                _pages.Add(v1);

                // Halving repeats while the current level is too wide; with a width of 4000 and a
                // limit of 1000 the pages are 4000, 2000 and 1000 wide, so page i is at scale
                // 1/2^i. Odd sizes truncate, for example 1001 becomes 500.
                while (Wj.Y6L.Width<T>(v1) > _maxWidthPage)
                {
                    int half_width = Wj.Y6L.Width<T>(v1)/ 2;
                    int half_height = Wj.Y6L.KTb<T>(v1) / 2;


                    // The whole source is drawn into the smaller destination at best quality,
                    // which scales it down.
                    var vn = downsample(v1, half_width, half_height);
                    _pages.Add(vn);
                    v1 = vn;
                }
            }
            List<T[,]> _pages;
            T[,] downsample(T[,] v0, int w, int h)
            {
                // Arrays are indexed [height, width], matching the constructor's use of
                // GetLength(1) as the width.
                T[,] dst = new T[h, w];
                using (var src = Wj.Y6L.mTd<T>(v0))
                {
                    var img1 = BMapSharpFactory.drawingBitmapFromByte(src);
                    using (var dstPixels = Wj.Y6L.mTd<T>(dst))
                    {
                        var img2 = BMapSharpFactory.drawingBitmapFromByte(dstPixels);
                        BMapSharpDraw.DrawBitmap(img1, img2, DrawQuality.Best);
                    }
                }

                return dst;
            }

            Task _bmpTask;
            int _maxWidthPage;
            int _bbp;

            public Wj.ABj GetRect(RectangleF v1, bool makegrids, out double scaling)
            {

                scaling = 0;
                int pageshift = 0;

                // Finds the smallest shift that brings the requested width within the limit; with
                // a width of 3000 and a limit of 1000, 3000 and 1500 are too wide, 750 fits, so
                // the shift is 2.
                while ((int)v1.Width >> pageshift > _maxWidthPage)
                    ++pageshift;

                // Returns null when the needed level is three or more steps beyond the coarsest
                // page.
                if (pageshift >= _pages.Count + 3)
                    return null;

                // Clamping to the existing pages means the cut-out may still be wider than the
                // limit when the coarsest page is used.
                HelperX.Clip(ref pageshift, 0, _pages.Count - 1);


                // Page coordinates are the requested ones shifted by the level, truncated toward
                // whole pixels.
                int x0 = (int)v1.Left >> pageshift;
                int y0 = (int)v1.Top >> pageshift;
                int w = (int)v1.Width >> pageshift;
                int h = (int)v1.Height >> pageshift;

                if (makegrids)
                {
                    _ = _bbp;
                }
                T[,] dest = new T[h ,w];

                BitmapOps.copyRect(_pages[pageshift],dest,new PixelPoint(x0,y0));

                // The cast through object only succeeds when T is Wj.H3X<byte>, the one
                // instantiation made in this file.
                var result = (Wj.H3X<byte>[,])(object)dest;
                // With shift 2 the scaling is 1/4 = 0.25.
                scaling = 1.0 / (1 << pageshift);

                return new Wj.ABj(result);
            }

           
        }
        public  Size BitmapSize { get; private set; }

        /// <summary>
        /// Reads the picture file into pages of falling resolution, none wider than maxPageWidth
        /// except the smallest.
        /// </summary>
        public BitmapPageCache(string path, IMapControlQvx1 mapcontrol, ReportProgressDelegate progress, Wj.FbB mapsource, int bpp, int maxPageWidth)
        {
            var pixels = new Wj.ABj(System.IO.File.ReadAllBytes(path)).l6a();
            BitmapSize = new Size(pixels.GetLength(1), pixels.GetLength(0));
            // The grid is of type Wj.H3X<byte>, which matches the cast done in GetRect.
            _cache = new BitmapPageCacheX<Wj.H3X<byte>>(pixels, bpp, mapcontrol, progress, mapsource, maxPageWidth);
        }

        public void Dispose()
        {
            // After this call _cache is null, so GetRect must not be called again.
            _cache = null;
        }

          public Wj.ABj GetRect(RectangleF v1, bool makegrids, out double scaling)
        {
            return  _cache.GetRect(v1,makegrids,out scaling);
        }



    }

    /// <summary>
    /// Its level range and bounding box come from _mainLayer, and its draw order is 1000.
    /// </summary>
    public class DebugInfoLayer : VectorMapSource
    {
        public override int MinLevel { get => _mainLayer.MinLevel; }
        public override int MaxLevel { get => _mainLayer.MaxLevel; }
        public override int DrawOrder => 1000;

        public override LanraVia.Geo.LocationArea Boundingbox { get => _mainLayer.Boundingbox; }


        static public void MapControlChanged ( object who, object e) { }


        /// <summary>
        /// Draws only when the debug-rects setting is on and the text is not empty; a width of 300
        /// gives a character width of 20, and the image is placed at x 150, y 20.
        /// </summary>
        public static void RenderEqualizer(int width, object text, object graphics)
        {
            Wj.ABj dst = null;

            if (QvxApp.Settings.Maps.TestDebug.DebugRects && !string.IsNullOrEmpty((string)text))
            {
                float charWdt = width / 15f;
                dst = SylaNor.Maps.Scene.SkiaRenderer.CreateTextImage((string)text, charWdt, null);

                ((Wj.ABj)graphics).FsC(dst, width / 2, (int)charWdt, true);
            }
        }

 
        protected override async Task DrawAsync(System.Threading.CancellationToken ct, SylaNor.Maps.Scene.IGraphicsRendererImg32 graphics)
        {
  
            // The base drawing runs first, and the outline element is added after it.
            await base.DrawAsync(ct, graphics);

            float y = 0;


            var cap = this._mainLayer.OriginalTilePixelSize;

                float Left = 0;
                float Width = 0;

                // Because Left and Width are both 0, the outline covers the full tile: (0,0),
                // (W,0), (W,H), (0,H), and then back to the first point to close the shape.
                Width = 2 * Left;
                float[] xa = { Left, cap.Width - Width, cap.Width - Width, Left, Left };
                float[] ya = { y, y, cap.Height - Width, cap.Height - Width, y };

                this._scene.AddElement(0, xa, ya, SampleStyles._styleMagenta, null, null, true);


            // The character size is one twenty-fifth of the tile height, for example 10 for a
            // height of 256.
            int charSz = (int)(cap.Height/25f);

            LanraVia.Qmv.SingleStyle shadow = new LanraVia.Qmv.SingleStyle();
            shadow.Color = HelperX.Rgb2Color(0,0,0);
            shadow.Color2 = HelperX.Rgb2Color(255, 255, 255);
            shadow.Size = charSz;
            shadow.Size2 = 5;
            shadow.Flagstyle = 2;
            shadow.Dy = 30;


            return;
        }

        public DebugInfoLayer() : base()
        {
        }
    }
}
