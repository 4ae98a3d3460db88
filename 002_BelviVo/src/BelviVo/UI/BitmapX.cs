using Eto.Drawing;

namespace BelviVo.UI
{
    /// <summary>
    /// A transparent bitmap onto which other images are drawn at pixel positions.
    /// </summary>
    public class BitmapX : Bitmap
    {
        public BitmapX(int width, int height)
            : base(width, height, PixelFormat.Format32bppRgba)
        {
        }

        /// <summary>
        /// Draws image with its top left corner at x, y; a null image draws nothing. With
        /// disposeImage the image is disposed once drawn.
        /// </summary>
        public void FsC(Image image, int x, int y, bool disposeImage)
        {
            if (image == null)
                return;
            using (var g = new Graphics(this))
            {
                g.DrawImage(image, x, y);
            }
            if (disposeImage)
                image.Dispose();
        }
    }
}
