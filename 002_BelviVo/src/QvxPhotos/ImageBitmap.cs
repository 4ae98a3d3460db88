using LanraVia.Db;
using Wj;

namespace QvxPhotos
{
    /// <summary>
    /// A picture filled through a 24-bit pixel buffer (three bytes a pixel, rows padded to four
    /// bytes): the buffer is written first, then Update takes it into the picture.
    /// </summary>
    public class ImageBitmap : ABj
    {
        private readonly byte[] _pixelData;
        private readonly int _stride;

        public ImageBitmap(int width, int height) : base(width, height)
        {
            _stride = (width * 3 + 3) & ~3;
            _pixelData = new byte[_stride * height];
        }

        public byte[] GetPixelData()
        {
            return _pixelData;
        }

        /// <summary>
        /// The picture as a photo image (taken over as PNG).
        /// </summary>
        public static explicit operator PhotoImage(ImageBitmap a_image)
        {
            return new PhotoImage(a_image.A69());
        }

        /// <summary>
        /// Takes the pixel buffer into the picture, opaque, the bytes of a pixel in blue, green,
        /// red order; flipVertical turns it upside down, swapChannels exchanges red and blue (for a
        /// buffer written in red, green, blue order).
        /// </summary>
        public void Update(bool flipVertical, bool swapChannels)
        {
            H3X<byte>[,] pixels = l6a();
            for (int y = 0; y < pixels.GetLength(0); y++)
            {
                for (int x = 0; x < pixels.GetLength(1); x++)
                {
                    int i = y * _stride + x * 3;
                    pixels[y, x] = new H3X<byte>(_pixelData[i], _pixelData[i + 1], _pixelData[i + 2], 255);
                }
            }
            Wsq(flipVertical, swapChannels);
        }
    }
}
