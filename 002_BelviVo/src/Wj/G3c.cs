namespace Wj
{
    public static class G3c
    {
        /// <summary>
        /// Extension shortcut that returns the grey value instead of filling a ref argument.
        /// </summary>
        public static l3y<byte> A0N(this s3F<byte> color)
        {
            var gray = default(l3y<byte>);
            s3F<byte>.i04(color, ref gray);
            return gray;
        }

        public static V3C<byte> k0W(this s3F<byte> color)
        {
            var hsv = default(V3C<byte>);
            s3F<byte>.o0R(color, ref hsv);
            return hsv;
        }
    }
}
