using SkiaSharp;

namespace LanraVia.Db
{
    public static class JpgEncoder
    {
        /// <summary>
        /// The pixels as a JPEG of the quality (0 to 100); null without pixels.
        /// </summary>
        public static byte[] Encode(this SKBitmap a_pixels, int a_quality)
        {
            if (a_pixels == null)
                return null;
            using (var data = a_pixels.Encode(SKEncodedImageFormat.Jpeg, a_quality))
                return data?.ToArray();
        }
    }
}
