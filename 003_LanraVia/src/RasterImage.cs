using System;

namespace LanraVia
{
    /// <summary>
    /// A raster of one byte a pixel (rows first), e.g. a cut-out of a map page or a text image.
    /// </summary>
    public class RasterImage
    {
        public RasterImage(byte[,] pixels)
        {
            Pixels = pixels;
        }

        public byte[,] Pixels { get; }

        public int Width => Pixels.GetLength(1);

        public int Height => Pixels.GetLength(0);

        /// <summary>
        /// Draws the image into this one at x, y (its top left, or its centre when centered),
        /// keeping the brighter pixel of both; parts outside this image are left out.
        /// </summary>
        public void rasterizeObject(RasterImage image, int x, int y, bool centered)
        {
            if (image == null)
                return;
            if (centered)
            {
                x -= image.Width / 2;
                y -= image.Height / 2;
            }
            for (int row = Math.Max(0, -y); row < image.Height && y + row < Height; row++)
            {
                for (int column = Math.Max(0, -x); column < image.Width && x + column < Width; column++)
                {
                    byte value = image.Pixels[row, column];
                    if (value > Pixels[y + row, x + column])
                        Pixels[y + row, x + column] = value;
                }
            }
        }
    }
}
