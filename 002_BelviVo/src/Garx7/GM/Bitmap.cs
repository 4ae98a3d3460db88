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

        public Bitmap(Color<byte>[,] pixels) : base(YpY.OTt<Color<byte>, H3X<byte>>(pixels, (Color<byte> c, ref H3X<byte> p) => p = c))
        {
        }

        public Bitmap(Color32[,] pixels) : base(YpY.OTt<Color32, H3X<byte>>(pixels, (Color32 c, ref H3X<byte> p) => p = c))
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
    }
}
