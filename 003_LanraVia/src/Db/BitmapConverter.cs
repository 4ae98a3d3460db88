using SkiaSharp;

namespace LanraVia.Db
{
    public static class BitmapConverter
    {
        /// <summary>
        /// The bitmap encoded as PNG, as the renderer's images read it.
        /// </summary>
        public static byte[] vst(Eto.Drawing.Bitmap a_bitmap)
        {
            return a_bitmap?.ToByteArray(Eto.Drawing.ImageFormat.Png);
        }

        public static PhotoImage ToPhotoImage(this Eto.Drawing.Bitmap a_bitmap)
        {
            return new PhotoImage(vst(a_bitmap));
        }

        public static Eto.Drawing.Bitmap ToEtoBitmap(this SKBitmap a_bitmap)
        {
            if (a_bitmap == null)
                return null;
            using (var data = a_bitmap.Encode(SKEncodedImageFormat.Png, 100))
                return new Eto.Drawing.Bitmap(data.ToArray());
        }
    }
}
