using System;
using Wj;

namespace LanraVia.Db
{
    public static class PixelConverter
    {
        /// <summary>
        /// The pixels with four channels (T names the format: blue, green, red, alpha); opaque
        /// ones get alpha 255.
        /// </summary>
        public static H3X<byte>[,] Convert<T>(Bgr<byte>[,] a_pixels, AlphaMode a_alpha)
        {
            if (typeof(T) != typeof(H3X<byte>))
                throw new NotSupportedException(typeof(T).Name);
            int height = a_pixels.GetLength(0), width = a_pixels.GetLength(1);
            var result = new H3X<byte>[height, width];
            byte alpha = a_alpha == AlphaMode.Opaque ? byte.MaxValue : (byte)0;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    result[y, x] = new H3X<byte>(a_pixels[y, x].B, a_pixels[y, x].G, a_pixels[y, x].R, alpha);
            return result;
        }
    }
}
