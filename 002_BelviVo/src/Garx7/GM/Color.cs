using Wj;

namespace Garx7.GM
{
    /// <summary>
    /// One pixel of four channels, kept in blue, green, red, alpha order like H3X.
    /// </summary>
    public struct Color<T> where T : struct
    {
        public T B;
        public T G;
        public T R;
        public T A;

        public Color(T r, T g, T b, T a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static Color<byte> Black()
        {
            return new Color<byte>(0, 0, 0, 255);
        }

        public static implicit operator H3X<T>(Color<T> color)
        {
            return new H3X<T>(color.B, color.G, color.R, color.A);
        }
    }
}
