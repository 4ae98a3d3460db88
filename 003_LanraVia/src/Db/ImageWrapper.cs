using System.Runtime.InteropServices;

namespace LanraVia.Db
{
    public static class ImageWrapper
    {
        /// <summary>
        /// The pixels of the buffer, copied into rows and columns ([row, column]); the buffer is
        /// released.
        /// </summary>
        public static Bgr<byte>[,] Wrap(PixelBuffer<Bgr<byte>> a_buffer)
        {
            var pixels = new Bgr<byte>[a_buffer.Height, a_buffer.Width];
            var row = new byte[a_buffer.Stride];
            for (int y = 0; y < a_buffer.Height; y++)
            {
                Marshal.Copy(a_buffer.Data + y * a_buffer.Stride, row, 0, row.Length);
                for (int x = 0; x < a_buffer.Width; x++)
                    pixels[y, x] = new Bgr<byte> { B = row[3 * x], G = row[3 * x + 1], R = row[3 * x + 2] };
            }
            a_buffer.Dispose();
            return pixels;
        }
    }
}
