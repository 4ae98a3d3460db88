namespace LanraVia.Maps
{
    /// <summary>
    /// Width and height.
    /// </summary>
    public class Size<T>
    {
        public Size(T width, T height)
        {
            Width = width;
            Height = height;
        }

        public T Width { get; }

        public T Height { get; }

        public override bool Equals(object obj)
        {
            return obj is Size<T> s && Equals(s.Width, Width) && Equals(s.Height, Height);
        }

        public override int GetHashCode()
        {
            return (Width?.GetHashCode() ?? 0) ^ ((Height?.GetHashCode() ?? 0) << 16);
        }

        public override string ToString()
        {
            return Width + " x " + Height;
        }
    }
}
