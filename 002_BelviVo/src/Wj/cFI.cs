/*
 * Exposes public resizing entry points for byte-based color types. Each pair differs only in the
 * interface TColor must implement. Within a pair, one method takes an explicit size and the other
 * a scale factor, and both forward unchanged to the internal helpers.
 */
using System.Runtime.CompilerServices;

namespace Wj
{
    public static class cFI
    {
        /// <summary>
        /// Because the call is forwarded as is, a method value other than the two supported ones
        /// throws NotSupportedException from the shared helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static TColor[,] Vd9<TColor>(this object image, FwN size, xF0 method) where TColor : struct, m3V<byte>
        {
            return image.g5W<TColor>(size, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static TColor[,] Vdl<TColor>(this object image, float scale, xF0 method) where TColor : struct, m3V<byte>
        {
            return image.a5e<TColor>(scale, method);
        }

        /// <summary>
        /// Both overloads for this constraint forward to the same helpers as the pair above, so
        /// results differ only by pixel type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static TColor[,] DdQ<TColor>(this object image, FwN size, xF0 method) where TColor : struct, U3z<byte>
        {
            return image.g5W<TColor>(size, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static TColor[,] xdF<TColor>(this object image, float scale, xF0 method) where TColor : struct, U3z<byte>
        {
            return image.a5e<TColor>(scale, method);
        }
    }
}
