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
    }
}
