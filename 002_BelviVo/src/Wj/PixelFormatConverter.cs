/*
 * Converts images between pixel formats and resizes them by bilinear interpolation over raw pixel
 * memory. ConvertPixels is the shared conversion path: it checks that the two images' color info
 * is compatible, picks a handler from the static converters table by the source format's Type, and
 * runs it. ConvertImage and ConvertToArray allocate a destination array, wrap it, and pass it to
 * ConvertPixels. The two resize routines compute the same per-pixel blend. One hands a
 * ResizeContext's WritePixel to i11.Ii4, and the other walks rows and columns with a moving
 * pointer. The small static helpers cast untyped objects to j1X or nBV, so passing anything else
 * throws InvalidCastException.
 */
using System;
using System.Collections.Generic;

namespace Wj
{
    internal abstract partial class PixelFormatConverter
    {
        /// <summary>
        /// Keyed by the Type returned from the source color info's c0G; ConvertPixels throws when a
        /// format has no entry here.
        /// </summary>
        private static Dictionary<Type, ConvertHandler> converters;

        /// <summary>
        /// The new array's first dimension comes from size.UZP() and its second from size.Width, so
        /// the array is indexed [row, column] with the width as the inner dimension.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static J19<TPixel> ConvertImage<TPixel>(J19<TPixel> source, FwN size) where TPixel : struct, G3P
        {
            J19<TPixel> result = Y6L.mTd<TPixel>(new TPixel[size.UZP(), size.Width]);
            ConvertPixels(source, result);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static TPixel[,] ConvertToArray<TPixel>(object source, FwN size) where TPixel : struct, G3P
        {
            var result = new TPixel[size.UZP(), size.Width];
            // Both wrappers are disposed once the conversion finishes, but the returned array is
            // the one the destination wrapper was built over, so it keeps the converted pixels.
            using (J19<TPixel> sourceImage = Y6L.mTd<TPixel>(source))
            using (J19<TPixel> destImage = Y6L.mTd<TPixel>(result))
            {
                ConvertPixels(sourceImage, destImage);
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ConvertPixels(object source, object dest)
        {
            // Compatibility is tested with nBV.wba.All before any handler lookup, so an
            // incompatible pair fails even when a converter exists for the source format.
            if (!IsCompatible(GetColorInfo(source), GetColorInfo(dest), nBV.wba.All))
            {
                throw new Exception((string)GetString(15242));
            }
            // Only the source format picks the handler; the destination format takes part only in
            // the compatibility check above.
            Type format = ((nBV)GetColorInfo(source)).c0G();
            ConvertHandler converter = null;
            if (!converters.TryGetValue(format, out converter))
            {
                throw new Exception(string.Format((string)GetString(15446), format));
            }
            RunConverter(converter, source, dest);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ResizeBilinear(object source, object dest)
        {
            var context = new ResizeContext();
            int width = GetWidth(dest);
            int height = ((j1X)dest).Height;
            context.BytesPerPixel = GetBytesPerPixel(GetColorInfo(source));
            // Dividing by (source width − 1) over the destination width keeps x0 + 1 inside the
            // source. For example, with source width 5 and destination width 8, scaleX is 0.5, so
            // the last column 7 maps to 3.5, giving x0 = 3 and a right neighbour at column 4.
            context.ScaleX = (float)(GetWidth(source) - 1) / (float)width;
            context.ScaleY = (float)(GetHeight(source) - 1) / (float)height;
            context.DestStart = GetImageData(dest);
            context.DestStride = GetStride(dest);
            context.SourceStart = GetImageData(source);
            context.SourceStride = GetStride(source);
            context.PixelSize = ((j1X)source).ColorInfo.W0f();
            // WritePixel reads through this delegate rather than calling ReadPixel directly, so it
            // must be set before WritePixel runs.
            context.PixelReader = new Func<int, int, H3X<byte>>(context.ReadPixel);
            // WritePixel takes its row from the x1p argument's fiB and its column from wiw, and
            // writes only that one destination pixel.
            i11.Ii4(new Action<x1p>(context.WritePixel), height, width);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ResizeBilinearPacked(object source, object dest)
        {
            var pixelSource = new PixelSource();
            int width = ((j1X)dest).Width;
            int height = GetHeight(dest);
            int bytesPerPixel = GetBytesPerPixel(GetColorInfo(source));
            // Uses the same scale formula as ResizeBilinear, so both routines sample identical
            // source positions.
            float scaleX = (float)(GetWidth(source) - 1) / (float)width;
            float scaleY = (float)(GetHeight(source) - 1) / (float)height;
            byte* target = (byte*)((j1X)dest).ImageData.ToPointer();
            pixelSource.Start = GetImageData(source);
            pixelSource.Stride = GetStride(source);
            pixelSource.PixelSize = ((nBV)GetColorInfo(source)).W0f();
            Func<int, int, H3X<byte>> readPixel = new Func<int, int, H3X<byte>>(pixelSource.ReadPixel);

            for (int row = 0; row < height; row++)
            {
                target = (byte*)((j1X)dest).ImageData.ToPointer() + row * GetStride(dest);
                for (int column = 0; column < width; column++)
                {
                    int x0 = (int)(scaleX * column);
                    int y0 = (int)(scaleY * row);
                    float dx = scaleX * column - x0;
                    float dy = scaleY * row - y0;

                    H3X<byte> p00 = readPixel(y0, x0);
                    H3X<byte> p01 = readPixel(y0, x0 + 1);
                    H3X<byte> p10 = readPixel(y0 + 1, x0);
                    H3X<byte> p11 = readPixel(y0 + 1, x0 + 1);

                    var color = default(H3X<byte>);
                    // The four weights always sum to 1. With dx = 0.5 and dy = 0.25 they are
                    // 0.375, 0.375, 0.125 and 0.125, so the blend stays within 0–255, and the byte
                    // cast truncates the fraction.
                    color.LPn = (byte)(p00.LPn * (1f - dx) * (1f - dy) + p01.LPn * dx * (1f - dy) + p10.LPn * dy * (1f - dx) + p11.LPn * (dx * dy));
                    color.QPH = (byte)(p00.QPH * (1f - dx) * (1f - dy) + p01.QPH * dx * (1f - dy) + p10.QPH * dy * (1f - dx) + p11.QPH * (dx * dy));
                    color.tPf = (byte)(p00.tPf * (1f - dx) * (1f - dy) + p01.tPf * dx * (1f - dy) + p10.tPf * dy * (1f - dx) + p11.tPf * (dx * dy));
                    // Alpha is not interpolated; it is copied from the top-left neighbour.
                    color.APg = p00.APg;

                    target[0] = color.tPf;
                    target[1] = color.QPH;
                    target[2] = color.LPn;
                    // Three-byte pixels get no fourth byte written, and the pointer advance below
                    // still moves by bytesPerPixel.
                    if (bytesPerPixel == 4)
                    {
                        target[3] = color.APg;
                    }
                    // The target pointer advances by one pixel per column and is reset to the
                    // start of each destination row, so any row padding in the stride is skipped.
                    target += bytesPerPixel;
                }
            }
        }

        /// <summary>
        /// These accessors only cast and read, with no null or type checks of their own.
        /// </summary>
        internal static object GetColorInfo(object image)
        {
            return ((j1X)image).ColorInfo;
        }

        internal static bool IsCompatible(object colorInfo, object other, nBV.wba mode)
        {
            return ((nBV)colorInfo).T0a((nBV)other, mode);
        }

        internal static object GetString(int id)
        {
            return SJ0.Q903(id);
        }

        /// <summary>
        /// The cast requires converter to be a ConvertHandler; the images are passed on as j1X.
        /// </summary>
        internal static void RunConverter(object converter, object source, object dest)
        {
            ((ConvertHandler)converter).Invoke((j1X)source, (j1X)dest);
        }

        internal static int GetWidth(object image)
        {
            return ((j1X)image).Width;
        }

        internal static int GetBytesPerPixel(object colorInfo)
        {
            return ((nBV)colorInfo).X0L();
        }

        internal static int GetHeight(object image)
        {
            return ((j1X)image).Height;
        }

        internal static IntPtr GetImageData(object image)
        {
            return ((j1X)image).ImageData;
        }

        internal static int GetStride(object image)
        {
            return ((j1X)image).Stride;
        }

        /// <summary>
        /// Carries everything WritePixel needs, so one instance is shared by every pixel call of a
        /// single resize.
        /// </summary>
        private sealed class ResizeContext
        {
            public IntPtr SourceStart;
            public int SourceStride;
            public int PixelSize;
            public int BytesPerPixel;
            public float ScaleX;
            public float ScaleY;
            public Func<int, int, H3X<byte>> PixelReader;
            public IntPtr DestStart;
            public int DestStride;

            /// <summary>
            /// A pixel's address is start + row × stride + column × PixelSize. The fourth byte is
            /// read only for four-byte pixels; otherwise APg keeps its default of zero.
            /// </summary>
            internal unsafe H3X<byte> ReadPixel(int row, int col)
            {
                byte* source = (byte*)(SourceStart + row * SourceStride + col * PixelSize).ToPointer();
                var color = default(H3X<byte>);
                color.tPf = *source;
                color.QPH = source[1];
                color.LPn = source[2];
                if (BytesPerPixel == 4)
                {
                    color.APg = source[3];
                }
                return color;
            }

            /// <summary>
            /// Mirrors the loop body of ResizeBilinearPacked, but locates its destination
            /// independently, so pixels can be written in any order.
            /// </summary>
            internal unsafe void WritePixel(x1p thread)
            {
                int row = thread.fiB;
                int column = thread.wiw;
                int x0 = (int)(ScaleX * column);
                int y0 = (int)(ScaleY * row);
                float dx = ScaleX * column - x0;
                float dy = ScaleY * row - y0;

                H3X<byte> p00 = PixelReader(y0, x0);
                H3X<byte> p01 = PixelReader(y0, x0 + 1);
                H3X<byte> p10 = PixelReader(y0 + 1, x0);
                H3X<byte> p11 = PixelReader(y0 + 1, x0 + 1);

                var color = default(H3X<byte>);
                color.LPn = (byte)(p00.LPn * (1f - dx) * (1f - dy) + p01.LPn * dx * (1f - dy) + p10.LPn * dy * (1f - dx) + p11.LPn * (dx * dy));
                color.QPH = (byte)(p00.QPH * (1f - dx) * (1f - dy) + p01.QPH * dx * (1f - dy) + p10.QPH * dy * (1f - dx) + p11.QPH * (dx * dy));
                color.tPf = (byte)(p00.tPf * (1f - dx) * (1f - dy) + p01.tPf * dx * (1f - dy) + p10.tPf * dy * (1f - dx) + p11.tPf * (dx * dy));
                color.APg = p00.APg;

                // The destination column offset uses the source's PixelSize, so the destination
                // must share that pixel size for pixels to land in place.
                byte* dest = (byte*)DestStart.ToPointer() + row * DestStride + column * PixelSize;
                *dest = color.tPf;
                dest[1] = color.QPH;
                dest[2] = color.LPn;
                if (BytesPerPixel == 4)
                {
                    dest[3] = color.APg;
                }
            }
        }

        /// <summary>
        /// Read-only view of a source buffer used by ResizeBilinearPacked.
        /// </summary>
        private sealed class PixelSource
        {
            public IntPtr Start;
            public int Stride;
            public int PixelSize;

            /// <summary>
            /// Uses the same address formula as ReadPixel below.
            /// </summary>
            internal IntPtr GetAddress(int row, int col)
            {
                return Start + row * Stride + col * PixelSize;
            }

            /// <summary>
            /// Always reads four bytes at the pixel address, whatever the pixel size.
            /// </summary>
            internal unsafe H3X<byte> ReadPixel(int row, int col)
            {
                IntPtr start = Start + row * Stride + col * PixelSize;
                var color = default(H3X<byte>);
                byte* source = (byte*)start.ToPointer();
                color.tPf = *source;
                color.QPH = source[1];
                color.LPn = source[2];
                color.APg = source[3];
                return color;
            }
        }

        /// <summary>
        /// Signature of every entry in converters; the first image is the source and the second the
        /// destination.
        /// </summary>
        private delegate void ConvertHandler(j1X image, j1X destImage);
    }
}
