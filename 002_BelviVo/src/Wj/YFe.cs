/*
 * Holds the shared resizing core that the public extension classes forward to. One method turns an
 * image into a color array of a given size using the chosen method. The other computes that size
 * from a scale factor and then calls the first.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wj
{
    internal static class YFe
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
internal static TColor[,] g5W<TColor>(this object image, FwN size, xF0 method) where TColor : struct, G3P
        {
            // Only two method values are handled, and any other raises NotSupportedException.
            switch (method)
            {
                case xF0.aQk:
                    return OFk.rdP<TColor>(image, size);
                case xF0.Cdd:
                    return PixelFormatConverter.ConvertToArray<TColor>(image, size);
                default:
                    throw new NotSupportedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
internal static TColor[,] a5e<TColor>(this object image, float scale, xF0 method) where TColor : struct, G3P
        {
            // Example: a width of 5 at scale 0.5 gives 2.5, which Math.Round's default
            // round-to-even turns into 2, not 3. The value from Y6L.KTb is scaled and rounded the
            // same way before it goes to qZk.
            FwN size = new FwN
            {
                Width = (int)Math.Round((double)(Y6L.Width<TColor>(image) * scale))
            };
            size.qZk((int)Math.Round((double)(Y6L.KTb<TColor>(image) * scale)));

            return image.g5W<TColor>(size, method);
        }
    }
}
