/*
 * Resizes images by nearest-neighbour sampling, with one copy loop per element type. The entry
 * points td0 and rdP allocate a destination of the requested size through Y6L.mTd and pass both
 * images to vdk. vdk checks that the two images' color info agrees, then looks up the filter for
 * the element type in a static table that the static constructor fills once. Each filter maps
 * every destination pixel back to a source pixel by scaling its coordinates, and copies all of
 * that pixel's channels.
 */
using System;
using System.Collections.Generic;
using System.Runtime;


namespace Wj
{
    /// <summary>
    /// nearest-neighbour resize filters, chosen by the element type of the image data
    /// </summary>
    internal abstract class OFk
    {
        /// <summary>
        /// The first j1X is only read; the second is written in place.
        /// </summary>
        private delegate void ResizeFilter(j1X image, j1X destImage);
        /// <summary>
        /// Keyed by the element type reported by the source's color info. Only the five types added
        /// in the static constructor are supported, and any other type makes vdk throw.
        /// </summary>
        private static Dictionary<Type, ResizeFilter> filters;

        static OFk()
        {
            filters = new Dictionary<Type, ResizeFilter>();
            filters.Add(typeof(byte), new ResizeFilter(ResizeByte));
            filters.Add(typeof(short), new ResizeFilter(ResizeShort));
            filters.Add(typeof(int), new ResizeFilter(ResizeInt));
            filters.Add(typeof(float), new ResizeFilter(ResizeFloat));
            filters.Add(typeof(double), new ResizeFilter(ResizeDouble));
        }

        internal static unsafe J19<oFa> td0<oFa>(J19<oFa> image, FwN destSize) where oFa : struct, G3P
        {
            // The array is laid out rows first, so UZP() gives the first dimension and Width the
            // second. The wrapper returned here is not disposed, so the caller owns it.
            J19<oFa> destImage = Y6L.mTd<oFa>(new oFa[destSize.UZP(), destSize.Width]);
            vdk(image, destImage);
            return destImage;
        }

        internal static unsafe TFU[,] rdP<TFU>(object image, FwN destSize) where TFU : struct, G3P
        {
            TFU[,] destImage = new TFU[destSize.UZP(), destSize.Width];
            // Both arrays are wrapped only while the filter runs. The using blocks dispose the
            // wrappers, and the filled managed array is what is returned.
            using (var arr1 = Y6L.mTd<TFU>(image))
            using (var arr2 = Y6L.mTd<TFU>(destImage))
            {
                vdk(arr1, arr2);
            }

            return destImage;
        }

        internal static void vdk(object a, object b)
        {
            // Both arguments must be castable to j1X, or the cast throws before any other check.
            j1X image = (j1X)a;
            j1X destImage = (j1X)b;

            // The destination must match the source's color info under T0a with nBV.wba.All. The
            // filters read the channel count and pixel size from the source only, and then apply
            // them to the destination.
            if (!image.ColorInfo.T0a(destImage.ColorInfo, nBV.wba.All))
                throw new Exception(SJ0.Q903(15242));

            // The element type picks the filter, so a byte image and a float image with the same
            // channels go through different copy loops.
            Type type = image.ColorInfo.c0G();
            ResizeFilter filter;
            if (!filters.TryGetValue(type, out filter))
                throw new Exception(string.Format(SJ0.Q903(15446), type));

            filter(image, destImage);
        }

        private static unsafe void ResizeByte(j1X image, j1X destImage)
        {
            // The ratios map destination coordinates back to the source. With source width 640 and
            // destination width 320, xRatio is 2.0, so destination column 5 reads source column
            // (int)(5*2.0)=10. For 100 to 300, xRatio is about 0.333, so column 4 reads column 1
            // and source pixels repeat.
            float xRatio = (float)image.Width / (float)destImage.Width;
            float yRatio = (float)image.Height / (float)destImage.Height;
            int width = destImage.Width;
            int height = destImage.Height;
            int channels = image.ColorInfo.X0L();
            // This is the number of bytes at the end of each destination row beyond the packed
            // pixels. It is skipped after every row, so writing resumes at the next row's first
            // pixel.
            int rowPadding = destImage.Stride - width * image.ColorInfo.W0f();
            byte* dest = (byte*)destImage.ImageData.ToPointer();

            for (int y = 0; y < height; y++)
            {
                // Source rows are fetched one at a time through GetData, so the source's own row
                // layout is handled there and only the destination pointer is advanced by hand.
                byte* sourceRow = (byte*)image.GetData((int)(y * yRatio)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    // The scaled column is truncated to an int before it is multiplied by the
                    // channel count, so a read always starts on a pixel boundary.
                    byte* sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; channel++)
                        dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                // For byte data the element step and the byte step are the same, so the padding
                // can be added directly.
                dest += rowPadding;
            }
        }

        private static unsafe void ResizeShort(j1X image, j1X destImage)
        {
            float xRatio = (float)image.Width / (float)destImage.Width;
            float yRatio = (float)image.Height / (float)destImage.Height;
            int width = destImage.Width;
            int height = destImage.Height;
            int channels = image.ColorInfo.X0L();
            int rowPadding = destImage.Stride - width * image.ColorInfo.W0f();
            short* dest = (short*)destImage.ImageData.ToPointer();

            for (int y = 0; y < height; y++)
            {
                short* sourceRow = (short*)image.GetData((int)(y * yRatio)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    short* sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; channel++)
                        dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                // The padding is a byte count, so the pointer is moved through a byte* cast.
                // Adding it to a short* would step twice as far.
                dest = (short*)((byte*)dest + rowPadding);
            }
        }

        private static unsafe void ResizeInt(j1X image, j1X destImage)
        {
            float xRatio = (float)image.Width / (float)destImage.Width;
            float yRatio = (float)image.Height / (float)destImage.Height;
            int width = destImage.Width;
            int height = destImage.Height;
            int channels = image.ColorInfo.X0L();
            int rowPadding = destImage.Stride - width * image.ColorInfo.W0f();
            int* dest = (int*)destImage.ImageData.ToPointer();

            for (int y = 0; y < height; y++)
            {
                int* sourceRow = (int*)image.GetData((int)(y * yRatio)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    int* sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; channel++)
                        dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                // The padding is skipped byte-wise here as in ResizeShort, now for four-byte
                // elements.
                dest = (int*)((byte*)dest + rowPadding);
            }
        }

        private static unsafe void ResizeFloat(j1X image, j1X destImage)
        {
            float xRatio = (float)image.Width / (float)destImage.Width;
            float yRatio = (float)image.Height / (float)destImage.Height;
            int width = destImage.Width;
            int height = destImage.Height;
            int channels = image.ColorInfo.X0L();
            int rowPadding = destImage.Stride - width * image.ColorInfo.W0f();
            float* dest = (float*)destImage.ImageData.ToPointer();

            for (int y = 0; y < height; y++)
            {
                float* sourceRow = (float*)image.GetData((int)(y * yRatio)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    float* sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; channel++)
                        dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                dest = (float*)((byte*)dest + rowPadding);
            }
        }

        /// <summary>
        /// This filter matches the others except for its eight-byte element type, and rowPadding is
        /// again skipped in bytes.
        /// </summary>
        private static unsafe void ResizeDouble(j1X image, j1X destImage)
        {
            float xRatio = (float)image.Width / (float)destImage.Width;
            float yRatio = (float)image.Height / (float)destImage.Height;
            int width = destImage.Width;
            int height = destImage.Height;
            int channels = image.ColorInfo.X0L();
            int rowPadding = destImage.Stride - width * image.ColorInfo.W0f();
            double* dest = (double*)destImage.ImageData.ToPointer();

            for (int y = 0; y < height; y++)
            {
                double* sourceRow = (double*)image.GetData((int)(y * yRatio)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    double* sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; channel++)
                        dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                dest = (double*)((byte*)dest + rowPadding);
            }
        }
    }


}
