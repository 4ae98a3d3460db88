/*
 * Renders text to bitmaps with FreeType through SharpFont. DrawString splits text into lines,
 * DrawOneLine lays the glyph images of a line along a shared baseline, and DrawOneCharRotated
 * returns one glyph under a given rotation. Every glyph comes from GetBitmap, which first checks a
 * static cache shared by all instances and, on a miss, loads the font lazily through Init and
 * renders the glyph. When an outline width is set, a black stroked outline is rendered and the
 * colored glyph is centered on top of it. SetRendererProperties only records settings and raises a
 * flag, and Init applies them on the next uncached render.
 */
using LanraVia;
using SharpFont;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SylaNor.Maps.Scene
{
    using Wj = Garx7.GM;

    public class SharpfontLabelRenderer : IDisposable
    {
        /// <summary>
        /// Library, face and stroker are created together on the first Init; Dispose disposes only
        /// the library.
        /// </summary>
        private Library _lib;
        private Face _fontFace;
        private Stroker _stroker;
        private float _fontSize;
        private float _rotationDegree;
        private int _outline;
        /// <summary>
        /// Raised whenever size, outline or rotation change, so the next Init reapplies them;
        /// cached glyphs stay valid because those values are part of the cache key.
        /// </summary>
        private bool _needSetProperties;

        /// <summary>
        /// Static, so a glyph rendered by one instance is reused by every instance that builds the
        /// same key.
        /// </summary>
        private static ObjectCache<string, BitmapEx> _cache;        
        static SharpfontLabelRenderer()
        {
            _cache = new ObjectCache<string, SharpfontLabelRenderer.BitmapEx>();
        }

        public SharpfontLabelRenderer()
        {
        }

        public void Dispose()
        {
            if (_lib != null && !_lib.IsDisposed)
            {
                _lib.Dispose();
            }
        }        
        
        /// <summary>
        /// Sizes below 8 are clamped to 8, so 6 becomes 8 while 12 stays 12.
        /// </summary>
        public void SetRendererProperties(float fontSize, int ouline, float rotationDegree)
        {
            _fontSize = 8;            
            if (fontSize >= 8)
            {
                _fontSize = fontSize;
            }
            _outline = ouline;
            _rotationDegree = rotationDegree;
            _needSetProperties = true;
        }

        public Wj.Bitmap DrawString(string s, Wj.Color<byte> textColor)
        {
            // Both '\n' and '\r' split, and empty entries are dropped, so "a\r\nb" gives two
            // lines, not three.
            string[] lines = s.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            List<Wj.Bitmap> bitmaps = new List<Wj.Bitmap>();

            foreach (var line in lines)
            {
                Wj.Bitmap bitmap = DrawOneLine(line, textColor);
                if (bitmap != null) bitmaps.Add(bitmap);
            }

            // Null when no line yields a bitmap, such as a line holding only a single space.
            if (bitmaps.Count == 0) return null;

            int width = bitmaps.Max(b => b.Width);

            int height = bitmaps.Max(b => b.Height);
            // Every line takes the tallest line's height, plus a third of it as spacing when there
            // are several lines; two lines with a max height of 30 get 40 each, 80 in total.
            if (bitmaps.Count > 1) height += height / 3;

            int totalHeight = height * bitmaps.Count;
            Wj.Bitmap res = new Wj.Bitmap(width, totalHeight);
            int y = 0;
            foreach (var bmp in bitmaps)
            {
                res.Draw(bmp, 0, y, false);
                y += height;
            }

            return res;
        }

        public Wj.Bitmap DrawOneLine(string s, Wj.Color<byte> textColor)
        {
            // GetBitmap is called with its character check off, so it never returns null here and
            // every character gives an entry.
            List<BitmapEx> glyps = new List<BitmapEx>();
            for (int i = 0; i < s.Length; i++)
            {
                var glyph = GetBitmap(s[i], textColor, false);
                if (glyph != null)
                {
                    glyps.Add(glyph);
                }
            }

            // A single glyph is returned as is, without baseline layout or outline padding; its
            // Bitmap may be null, for example for a space.
            if (glyps.Count == 1)
            {
                return glyps.First().Bitmap;
            }

            // Height is the largest ascent plus the largest descent plus the outline on both
            // sides, so ascent 20, descent 6 and outline 2 give 30; width is the sum of the
            // advances.
            int height1 = glyps.Max(c => c.AboveBaseline);
            int height2 = glyps.Max(c => c.BelowBaseline);
            int height = height1 + height2 + 2 * _outline;
            int width = glyps.Sum(c => c.AdvanceX);

            int x = 0;
            int maxHeight = height1;
            Wj.Bitmap bm = new Wj.Bitmap(width, height);
            foreach (var glyp in glyps)
            {
                // Each glyph sits at the pen position plus its left bearing, and its top is placed
                // relative to the shared baseline at maxHeight.
                int tx = x + glyp.BitmapLeft;
                int ty = maxHeight - glyp.BitmapTop;
                if (glyp.Bitmap != null)
                {
                    bm.Draw(glyp.Bitmap, tx, ty, false);
                }
                x += glyp.AdvanceX;
            }

            return bm;
        }

        public Wj.Bitmap DrawOneCharRotated(char c, Wj.Color<byte> textColor, float degree, out double rotatedAdvance, out Wj.Point rotatedOfset)
        {
            // The new angle raises the flag so Init applies the matching transform; it also stays
            // in effect for later calls and is part of later cache keys.
            if (_rotationDegree != degree)
            {
                _rotationDegree = degree;
                _needSetProperties = true;
            }
            var glyp = GetBitmap(c, textColor, false);
            // The length of the rotated advance vector, so an advance of (3, 4) gives 5.
            rotatedAdvance = Math.Sqrt(glyp.AdvanceX * glyp.AdvanceX + glyp.AdvanceY * glyp.AdvanceY);
            // Shifts the glyph by its ascent minus half the font size.
            rotatedOfset = new Wj.Point(0, -(glyp.AboveBaseline - (int)_fontSize / 2));
            return glyp.Bitmap;
        }

        private void Init()
        {
            if (_lib == null)
            {
                _lib = new Library();
                // The font path comes from Wj.SJ0.Q903.
                string path = global::Wj.SJ0.Q903(31468);
                _fontFace = new Face(_lib, path);
                _stroker = new Stroker(_lib);
            }

            if (_needSetProperties)
            {
                // The character height is the font size at a vertical resolution of 96.
                _fontFace.SetCharSize(0, (Fixed26Dot6)_fontSize, 0, 96);

                // The stroker radius is in 26.6 fixed point, 64 units per pixel, so an outline of
                // 2 gives 128.
                _stroker.Set(64 * _outline, StrokerLineCap.Round, StrokerLineJoin.Round, 0);
                
                if (_rotationDegree != 0)
                {
                    // Builds a standard 2D rotation matrix from the angle; a zero angle resets the
                    // face to the identity transform instead.
                    double teta = _rotationDegree * Math.PI / 180;
                    double cosTeta = Math.Cos(teta);
                    double sinTeta = Math.Sin(teta);
                    FTMatrix m = new FTMatrix(
                        new FTVector(new Fixed16Dot16(cosTeta), new Fixed16Dot16(sinTeta)),
                        new FTVector(new Fixed16Dot16(-sinTeta), new Fixed16Dot16(cosTeta)));
                    _fontFace.SetTransform(m);
                }
                else
                {
                    _fontFace.SetTransform();
                }

                _needSetProperties = false;
            }
        }

        private BitmapEx GetBitmap(char c, Wj.Color<byte> color, bool bNeedCheckForChar = true)
        {
            // The key covers every setting that affects rendering; the color enters only through
            // its hash code.
            string key = $"{c}_{color.GetHashCode()}_{_fontSize}_{_rotationDegree}_{_outline}";
            if (_cache.ContainsKey(key))
            {
                return _cache[key];
            }

            // Reached only on a cache miss, so a cache hit never calls into FreeType.
            Init();

            // Null only when the check is on and the face has no glyph for the character; such
            // results are not cached.
            if (bNeedCheckForChar && _fontFace.GetCharIndex(c) == 0)
            {
                return null;
            }

            BitmapEx ow = null;
            if (_outline > 0)
            {
                // The glyph is loaded as an outline, stroked, rasterized, and wrapped with
                // wideColor, so every pixel with any coverage becomes solid black.
                _fontFace.LoadChar(c, LoadFlags.NoBitmap, LoadTarget.Normal);

                // Stroke the outline            
                var gls = _fontFace.Glyph.GetGlyph().Stroke(_stroker, true);
                gls.ToBitmap(RenderMode.Normal, new FTVector26Dot6(), true);

                // Get the bitmap.
                FTBitmap outlineBitmap = gls.ToBitmapGlyph().Bitmap;
                ow = new BitmapEx(_fontFace.Glyph, outlineBitmap, Wj.Color<byte>.Black(), true);
            }

            // The fill glyph is then loaded and rendered; its slot metrics are the ones kept in
            // the cached entry.
            _fontFace.LoadChar(c, LoadFlags.Render, LoadTarget.Normal);
            FTBitmap bitmap = _fontFace.Glyph.Bitmap;
            BitmapEx aa = new BitmapEx(_fontFace.Glyph, bitmap, color, false);

            aa = CombineGlyps(ow, aa);

            _cache.AddItem(key, aa);
            return aa;
        }

        /// <summary>
        /// With no outline, the fill glyph is returned unchanged. Otherwise the outline bitmap is
        /// copied and the fill is drawn centered on it, so a 14x20 outline with a 10x16 fill gives
        /// an offset of (2, 2). The metrics come from a memberwise copy of the fill glyph, with
        /// only its bitmap replaced.
        /// </summary>
        private BitmapEx CombineGlyps(BitmapEx glyph1, BitmapEx glyph2)
        {
            if (glyph1 == null || glyph1.Bitmap == null) return glyph2;

            Wj.Bitmap bitmap = null;
            if (glyph1 != null)
            {
                bitmap = new Wj.Bitmap(glyph1.Bitmap.Width, glyph1.Bitmap.Height);
            }
            bitmap.CopyFrom(glyph1.Bitmap);

            int x = 0;
            int y = 0;

            x = (glyph1.Bitmap.Width - glyph2.Bitmap.Width) / 2;
            y = (glyph1.Bitmap.Height - glyph2.Bitmap.Height) / 2;
            bitmap.Draw(glyph2.Bitmap, x, y, false);

            var newGlyph = (glyph2.Clone()) as BitmapEx;
            newGlyph.Bitmap = bitmap;

            return newGlyph;
        }

        /// <summary>
        /// Holds a glyph image together with the slot metrics that DrawOneLine and
        /// DrawOneCharRotated use for layout.
        /// </summary>
        internal class BitmapEx
        {
            internal Wj.Bitmap Bitmap;
            internal int BitmapTop;
            internal int BitmapLeft;
            internal int AdvanceX;
            internal int AdvanceY;
            internal int AboveBaseline;
            internal int BelowBaseline;

            internal BitmapEx() { }

            internal BitmapEx(GlyphSlot glyph, FTBitmap ftBitmap, Wj.Color<byte> color, bool wideColor)
            {
                Bitmap = Convert(ftBitmap, color, wideColor);
                BitmapLeft = glyph.BitmapLeft;
                BitmapTop = glyph.BitmapTop;
                AdvanceX = (int)glyph.Advance.X;
                AdvanceY = (int)glyph.Advance.Y;
                AboveBaseline = (int)glyph.Metrics.HorizontalBearingY;
                BelowBaseline = ftBitmap.Rows - (int)glyph.Metrics.HorizontalBearingY;
            }

            public object Clone()
            {
                return MemberwiseClone();
            }

            private Wj.Bitmap Convert(FTBitmap ftBitmap, Wj.Color<byte> color, bool wideColor)
            {
                // Returns null for empty bitmaps and for anything that is not top-down 8-bit gray.
                if (ftBitmap.Width == 0 || ftBitmap.Rows == 0) return null;
                if (ftBitmap.PixelMode != PixelMode.Gray || ftBitmap.IsDisposed || ftBitmap.Pitch < 0) return null;

                Wj.Color<byte>[,] colors = new Wj.Color<byte>[ftBitmap.Rows, ftBitmap.Width]; // Create result image.
                int curPixel = 0;
                byte[] gray = ftBitmap.BufferData;
                for (int y = 0; y < ftBitmap.Rows; y++)
                {
                    // Pitch is the byte count per row and can exceed the width, so each row starts
                    // at y times Pitch.
                    curPixel = y * ftBitmap.Pitch;
                    for (int x = 0; x < ftBitmap.Width; x++)
                    {
                        if (wideColor)
                        {
                            // With wideColor, any nonzero coverage gives the full color; otherwise
                            // coverage scales all four channels, so a gray of 51 (ratio 0.2) on an
                            // alpha of 255 gives an alpha of 51.
                            if (gray[curPixel++] != 0) colors[y, x] = color;
                        }
                        else
                        {
                            float ratio = (float)gray[curPixel++] / 255;
                            colors[y, x].R = (byte)(ratio * color.R);
                            colors[y, x].G = (byte)(ratio * color.G);
                            colors[y, x].B = (byte)(ratio * color.B);
                            colors[y, x].A = (byte)(ratio * color.A);
                        }
                    }
                }

                return new Wj.Bitmap(colors);
            }
        }
    }
}
