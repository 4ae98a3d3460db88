using Wj;

namespace Garx7.GM
{
    /// <summary>
    /// A pixel of four bytes in blue, green, red, alpha order.
    /// </summary>
    public struct Color32
    {
        public byte B;
        public byte G;
        public byte R;
        public byte A;

        public Color32(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static readonly Color32 Empty = new Color32(0, 0, 0, 0);

        public static readonly Color32 Black = new Color32(0, 0, 0, 255);

        public static implicit operator H3X<byte>(Color32 color)
        {
            return new H3X<byte>(color.B, color.G, color.R, color.A);
        }
    }
}
