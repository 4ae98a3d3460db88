using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Wj
{
    /// <summary>
    /// Helpers over two-dimensional pixel arrays, indexed [row, column]; the object arguments are
    /// TColor[,] arrays.
    /// </summary>
    public static class Y6L
    {
        public static int Width<TColor>(object array)
        {
            return ((TColor[,])array).GetLength(1);
        }

        public static int KTb<TColor>(object array)
        {
            return ((TColor[,])array).GetLength(0);
        }

        public static FwN FT5<TColor>(object array)
        {
            TColor[,] pixels = (TColor[,])array;
            return new FwN(pixels.GetLength(1), pixels.GetLength(0));
        }

        /// <summary>
        /// Pins the array and wraps it as a picture; disposing the picture unpins it.
        /// </summary>
        public static J19<TColor> mTd<TColor>(object array) where TColor : struct
        {
            TColor[,] pixels = (TColor[,])array;
            GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            int width = pixels.GetLength(1);
            return new J19<TColor>(handle.AddrOfPinnedObject(), width, pixels.GetLength(0), width * Unsafe.SizeOf<TColor>(), handle, x => ((GCHandle)x).Free());
        }

        /// <summary>
        /// Pins the array and wraps the given area of it; the rows of the view keep the stride of
        /// the whole array.
        /// </summary>
        public static J19<TColor> ATs<TColor>(object array, qwJ area) where TColor : struct
        {
            TColor[,] pixels = (TColor[,])array;
            int width = pixels.GetLength(1);
            if (area.X < 0 || area.Y < 0 || area.Width < 0 || area.La8() < 0 || area.Aag() > width || area.ca2() > pixels.GetLength(0))
            {
                throw new ArgumentOutOfRangeException(nameof(area));
            }
            int pixelSize = Unsafe.SizeOf<TColor>();
            GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            nint data = handle.AddrOfPinnedObject() + (area.Y * width + area.X) * pixelSize;
            return new J19<TColor>(data, area.Width, area.La8(), width * pixelSize, handle, x => ((GCHandle)x).Free());
        }

        /// <summary>
        /// Sets every pixel to the value.
        /// </summary>
        public static void HTc<TColor>(object array, TColor value)
        {
            TColor[,] pixels = (TColor[,])array;
            for (int row = 0; row < pixels.GetLength(0); row++)
            {
                for (int column = 0; column < pixels.GetLength(1); column++)
                {
                    pixels[row, column] = value;
                }
            }
        }

        public static TColor[,] ETP<TColor>(object array)
        {
            return (TColor[,])((TColor[,])array).Clone();
        }

        /// <summary>
        /// A new array of the same size, all pixels default.
        /// </summary>
        public static TColor[,] sTk<TColor>(object array)
        {
            TColor[,] pixels = (TColor[,])array;
            return new TColor[pixels.GetLength(0), pixels.GetLength(1)];
        }
    }
}
