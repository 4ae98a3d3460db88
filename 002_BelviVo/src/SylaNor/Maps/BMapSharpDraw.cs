using LanraVia;
using SkiaSharp;

namespace SylaNor.Maps
{
    /// <summary>
    /// Drawing between bitmaps.
    /// </summary>
    public static class BMapSharpDraw
    {
        /// <summary>
        /// Draws the whole source scaled onto the whole target; Best smooths, the others take the
        /// nearest pixel.
        /// </summary>
        public static void DrawBitmap(SKBitmap source, SKBitmap target, DrawQuality quality)
        {
            using (var canvas = new SKCanvas(target))
            using (var paint = new SKPaint { FilterQuality = quality == DrawQuality.Best ? SKFilterQuality.High : SKFilterQuality.None })
            {
                canvas.DrawBitmap(source, new SKRect(0, 0, target.Width, target.Height), paint);
            }
        }
    }
}
