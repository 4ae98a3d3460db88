using Eto.Drawing;
using Wj;

namespace BelviVo.UI.Icons
{
    /// <summary>
    /// Icons asked for by their own name; each is looked up in the resources like any other.
    /// </summary>
    public partial class IconFactory
    {
        public static Image Devices => GetXplorerBitmap(nameof(Devices));

        public static Image push => GetXplorerBitmap(nameof(push));

        public static Image i16_SearchMarks => GetXplorerBitmap(nameof(i16_SearchMarks));

        public static Bitmap InformationIcon(int resize = 0, int scale = 2)
        {
            return GetToolbarDynamicIcon("information", resize, scale);
        }

        public static Bitmap NavigationIcon(int resize = 0, int scale = 2)
        {
            return GetToolbarDynamicIcon("navigation", resize, scale);
        }

        public static Bitmap SatelliteIcon(int resize = 0, int scale = 2)
        {
            return GetToolbarDynamicIcon("satellite", resize, scale);
        }

        public static Bitmap P2geryIcon(int resize = 0, int scale = 2)
        {
            return GetToolbarDynamicIcon("p2gery", resize, scale);
        }

        public static Bitmap LocatorCenteringIcon(int resize = 0, int scale = 2)
        {
            return GetToolbarDynamicIcon("locatorcentering", resize, scale);
        }

        /// <summary>
        /// The toolbar icon of the given name as a BitmapX of its own, so it can be combined
        /// with others; null when there is no such icon.
        /// </summary>
        public static BitmapX LoadFromImageRes(object name, int resize = 0, int scale = 2)
        {
            using (var bitmap = GetToolbarDynamicIcon(name, resize, scale))
                return bitmap == null ? null : new BitmapX(bitmap.ToBgraPixels());
        }
    }
}
