/*
 * Exposes the gray and HSV converters of s3F<byte> as extension methods that start from a default
 * result struct and return it once the converter has filled it.
 */
using Galtevio;

namespace Wj
{
    public static class G3c
    {
        public static Luminance<byte> A0N(this s3F<byte> color)
        {
            var gray = default(Luminance<byte>);
            s3F<byte>.i04(color, ref gray);
            return gray;
        }

        public static Hsv<byte> k0W(this s3F<byte> color)
        {
            var hsv = default(Hsv<byte>);
            s3F<byte>.o0R(color, ref hsv);
            return hsv;
        }
    }
}
