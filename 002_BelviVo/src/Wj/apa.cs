using ErxWin.Imaging;

namespace Wj
{
    /// <summary>
    /// Copies between pictures, arrays and raw row buffers (through ErxWin.Imaging.ImageCopy).
    /// </summary>
    public static class apa
    {
        public static TColor[,] XTw<TColor>(J19<TColor> image) where TColor : struct
        {
            return ImageCopy.ToArray(image);
        }

        public static void rT2<TColor>(J19<TColor> source, J19<TColor> destination) where TColor : struct
        {
            ImageCopy.CopyTo(source, destination);
        }

        public static void mTS(nint source, nint destination, int sourceStride, int destinationStride, int height)
        {
            ImageCopy.CopyImageData(source, destination, sourceStride, destinationStride, height);
        }

        /// <summary>
        /// Copies only the pixel bytes of each row: the source row holds width pixels of
        /// sourceStride / width bytes, and any padding after them is left out.
        /// </summary>
        public static void vTg(nint source, nint destination, int sourceStride, int destinationStride, int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            ImageCopy.CopyRows(source, destination, sourceStride, destinationStride, width * (sourceStride / width), height);
        }
    }
}
