using Wj;

namespace Garx7.GM
{
    /// <summary>
    /// The label and tile bitmap: a BGRA picture (ABj) under the names its callers use.
    /// </summary>
    public class Bitmap : ABj
    {
        public Bitmap(int width, int height) : base(width, height)
        {
        }

        public Bitmap(Color<byte>[,] pixels) : base(ToPixels(pixels, c => c))
        {
        }

        public Bitmap(Color32[,] pixels) : base(ToPixels(pixels, c => c))
        {
        }

        /// <summary>
        /// Draws the image with its top-left corner (or its centre) at x, y; transparent pixels
        /// leave this bitmap as it is.
        /// </summary>
        public void Draw(Bitmap image, int x, int y, bool centered)
        {
            FsC(image, x, y, centered);
        }

        public void Blit(Bitmap image, int x, int y, bool centered)
        {
            FsC(image, x, y, centered);
        }

        public void CopyFrom(Bitmap image)
        {
            gso(image);
        }

        public void ClearTransparent(Color32 color)
        {
            t60(color);
        }

        static H3X<byte>[,] ToPixels<TColor>(TColor[,] pixels, System.Func<TColor, H3X<byte>> convert)
        {
            H3X<byte>[,] result = new H3X<byte>[pixels.GetLength(0), pixels.GetLength(1)];
            for (int y = 0; y < pixels.GetLength(0); y++)
            {
                for (int x = 0; x < pixels.GetLength(1); x++)
                {
                    result[y, x] = convert(pixels[y, x]);
                }
            }
            return result;
        }
    }
}
