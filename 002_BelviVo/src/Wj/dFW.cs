/*
 * Provides byte luminance shortcuts over the shared resizing helpers. TColor is fixed to
 * Luminance<byte>, so callers need no type argument; one method takes a size and the other a scale
 * factor.
 */
using System.Runtime.CompilerServices;
using Galtevio;

namespace Wj
{
    public static class dFW
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
public static Luminance<byte>[,] w5z(this object image, FwN size, xF0 method)
        {
            return image.g5W<Luminance<byte>>(size, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static Luminance<byte>[,] Id7(this object image, float scale, xF0 method)
        {
            return image.a5e<Luminance<byte>>(scale, method);
        }
    }
}
