using System.Runtime.CompilerServices;

namespace Wj
{
    public static class dFW
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
public static l3y<byte>[,] w5z(this object image, FwN size, xF0 method)
        {
            return image.g5W<l3y<byte>>(size, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static l3y<byte>[,] Id7(this object image, float scale, xF0 method)
        {
            return image.a5e<l3y<byte>>(scale, method);
        }
    }
}
