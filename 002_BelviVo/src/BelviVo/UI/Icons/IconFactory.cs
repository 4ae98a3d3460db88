/*
 * Loads images embedded in this assembly as Eto bitmaps and icons, sized for toolbar buttons or
 * cached for explorer views. The static constructor collects the manifest resource names ending in
 * png or svg once. Each lookup then takes the first collected name that ContainsCaseInvariant
 * accepts for the requested text. Toolbar lookups prefer an SVG rendered through Skia at a
 * DPI-scaled size, then fall back to a PNG scaled to the configured button height.
 */
using Eto.Drawing;
using LanraVia;
using BelviVo.Settings;
using BelviVo.Skia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BelviVo.UI.Icons
{
    public partial class IconFactory
    {
        /// <summary>
        /// Keyed by the exact string passed to GetXplorerBitmap and shared by all callers; entries
        /// are never removed.
        /// </summary>
        static Dictionary<string, Bitmap> _cacheXplorer = new Dictionary<string, Bitmap>();
        static List<string> _resources = null;
        static Assembly _assembly;
        static Logging _collectingUsedPngs;
        static IconFactory()
        {
            _assembly = typeof(IconFactory).Assembly;
            _resources = _assembly.GetManifestResourceNames().Where(n => n.EndsWith("png") || n.EndsWith("svg")).ToList();
        }

        public static Bitmap GetToolbarDynamicIcon(object name, int resize = 0, int scale = 2)
        {
            string pathtoolbarpng = "BelviVo.UI.Icons.Toolbar.{0}.png";
            string pathtoolbarsvg = "BelviVo.UI.Icons.Toolbar.{0}.svg";
            // SVG is tried first, so a name with both formats always renders from the vector
            // image.
            string res = _resources.Find(r => r.ContainsCaseInvariant(string.Format(pathtoolbarsvg, name)));
            if (!string.IsNullOrEmpty(res))
            {
                Stream stream = _assembly.GetManifestResourceStream(res);
                try
                {
                    var size = resize <= 0 ? QvxApp.Settings.MainWindowLayout.ToolbarButtonImageSize : resize;
                    // Example: size 24, DPI factor 1.5, scale 2 gives (int)36 * 2 = 72; at factor
                    // 1 the scale is skipped and 24 is used.
                    var size2x = EtoHelper.ScreenDpiFactor == 1f ? size : (int)(size * EtoHelper.ScreenDpiFactor) * scale;
                    return (Bitmap)SkiaConversions.FileToImage(stream, size2x);
                }
                finally
                {
                    if (stream != null) stream.Dispose();
                }
            }

            res = _resources.Find(r => r.ContainsCaseInvariant(string.Format(pathtoolbarpng, name)));
            if (string.IsNullOrEmpty(res))
            {
                return null;
            }

            // The PNG fallback ignores resize and scale: size 24 at factor 1.5 gives 36.
            var size2 = (int)(QvxApp.Settings.MainWindowLayout.ToolbarButtonImageSize * EtoHelper.ScreenDpiFactor);
            var bitmaptemp = GetBitmap(res);
            if (bitmaptemp.Height == size2) return bitmaptemp;
            // Width keeps the aspect ratio: a 48x32 bitmap with target 36 becomes 54x36.
            return new Bitmap(bitmaptemp, (int)((float)bitmaptemp.Width * size2 / bitmaptemp.Height), size2, ImageInterpolation.High);
        }

        public static Bitmap GetXplorerBitmap(object name)
        {
            var key = (string)name;
            if (_cacheXplorer.ContainsKey(key)) return _cacheXplorer[key];
            string pathxplorerbitmaps = "{0}";
            // The "{0}" pattern adds nothing, so the key matches any png or svg name, not only a
            // folder.
            var path = _resources.Find(r => r.ContainsCaseInvariant(string.Format(pathxplorerbitmaps, key)));
            if (string.IsNullOrEmpty(path)) return null;
            var bitmap = GetBitmap(path);
            // Tags the bitmap with its lookup key.
            bitmap.ID = key;
            _cacheXplorer.Add(key, bitmap);
            return _cacheXplorer[key];
        }

        public static Icon FindIcon(object name)
        {
            return GetIcon(_resources.Find(r => r.ContainsCaseInvariant((string)name)));
        }

        public static Bitmap GetToolbarIcon(object name, int resize = 0)
        {
            var ic = _resources.Find(r => r.ContainsCaseInvariant((string)name));
            var bitmap = GetBitmap(ic);
            if (resize <= 0) return bitmap;
            // A positive resize always yields a square bitmap, regardless of the source's aspect
            // ratio.
            return new Bitmap(bitmap, resize, resize, ImageInterpolation.High);
        }

        private static Bitmap GetBitmap(object res)
        {
            Bitmap bitmap = null;
            try
            {
                bitmap = (Bitmap)Bitmap.FromResource((string)res);
            }
            catch (Exception)
            {
                // A load failure lists the assembly's resources and returns null instead of
                // throwing.
                PrintAllResources();
                bitmap = null;
            }
            return bitmap;
        }

        private static void PrintAllResources()
        {
            LanraVia.HelperX.PrintAllResources(typeof(IconFactory).Assembly);
        }

        private static Icon GetIcon(object res)
        {
            Icon icon = null;
            try
            {
                icon = (Icon)Icon.FromResource((string)res);
            }
            catch (Exception)
            {
                PrintAllResources();
                icon = null;
            }
            return icon;
        }
    }
}
