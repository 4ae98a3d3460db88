using System;
using SkiaSharp;
using Wj;

namespace SylaNor.Maps
{
    /// <summary>
    /// Drawable bitmaps over locked pixel buffers.
    /// </summary>
    public static class BMapSharpFactory
    {
        /// <summary>
        /// A bitmap that draws into the locked pixels themselves; 4 bytes a pixel are blue, green,
        /// red, alpha, 1 byte is grey. It must not outlive the lock.
        /// </summary>
        public static SKBitmap drawingBitmapFromByte(j1X pixels)
        {
            int bytesPerPixel = pixels.Width == 0 ? 4 : pixels.Stride / pixels.Width;
            SKColorType colorType;
            if (bytesPerPixel == 4)
                colorType = SKColorType.Bgra8888;
            else if (bytesPerPixel == 1)
                colorType = SKColorType.Gray8;
            else
                throw new NotSupportedException(bytesPerPixel + " bytes per pixel");

            var bitmap = new SKBitmap();
            bitmap.InstallPixels(new SKImageInfo(pixels.Width, pixels.Height, colorType, SKAlphaType.Premul), pixels.ImageData, pixels.Stride);
            return bitmap;
        }
    }
}
