using SkiaSharp;
using Wj;

namespace Galtevio
{
    public static class RasterConvert
    {
        /// <summary>
        /// Copies an 8-bit grey, BGR or BGRA picture (or the area of it, when given) into a new
        /// BGRA bitmap; other depths give null.
        /// </summary>
        public static RasterItem ToRasterItem(j1X image, qwJ? area)
        {
            H3X<byte>[,] pixels = image.ImageToRgba();
            if (pixels == null)
            {
                return null;
            }
            if (area.HasValue)
            {
                pixels = YpY.kTf<H3X<byte>, H3X<byte>>(pixels, (H3X<byte> a, ref H3X<byte> b) => b = a, area.Value);
            }
            int height = pixels.GetLength(0);
            int width = pixels.GetLength(1);
            SKBitmap bitmap = new SKBitmap(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
            using (J19<H3X<byte>> pinned = Y6L.mTd<H3X<byte>>(pixels))
            {
                apa.mTS(pinned.ImageData, bitmap.GetPixels(), pinned.Stride, bitmap.RowBytes, height);
            }
            return new RasterItem(bitmap);
        }
    }
}
