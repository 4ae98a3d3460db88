/*
 * Keeps process-wide static caches of fonts and scaled images, keyed by strings built from their
 * parameters. Repeated requests return the same shared instance, entries are never removed, and
 * Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using Img32;
using LanraVia.Qmv;

namespace SylaNor.Maps.Scene
{
    public class CvCache : IDisposable
{
        private static Dictionary<string, Wj.ABj> _imgCache = new Dictionary<string, Wj.ABj>();
        private static Dictionary<string, CvFont>      _fontCache = new Dictionary<string, CvFont>();

        public static CvFont getFont(float size, bool outline)
        {
            string key  = size + "_" + outline;

            if (_fontCache.ContainsKey(key))
            {
                return _fontCache[key];
            }
            else
            {
                // For example, size 20 gives fontSize 2, offsetOut 1.2 and offsetIn 2.4.
                var fontSize  = size / 10;
                var offsetOut = 0.6f * fontSize;
                var offsetIn  = 1.2f * fontSize;

                CvFont font = new CvFont(FontFace.HersheyDuplex, offsetOut, offsetIn, 1);

                _fontCache.Add(key, font);

                return _fontCache[key];
            }
        }

        public static Wj.ABj getImage(SingleStyle style, float scale = 1f)
        {
            // The key uses ImageSrc, but the bitmap is built from style.Image, so both must refer
            // to the same picture.
            string key = style.ImageSrc + "_" + style.Size + "_" + scale;

            if (_imgCache.ContainsKey(key) == false)
            {
                var img = new Wj.ABj(style.Image);

                // A resize happens only when the target differs from the loaded width. For
                // example, Size 32 at scale 1.3 gives 41.6, which the cast truncates to 41x41.
                if (scale * style.Size != img.Width)
                {
                    img = img.S6Q((int)(style.Size * scale), (int)(style.Size * scale), true);
                }

                _imgCache.Add(key, img);
            }

            return _imgCache[key];
        }

        public void Dispose()
        {
        }
    }
}
