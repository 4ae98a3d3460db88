namespace LanraVia.Db
{
    /// <summary>
    /// The pixel area a view draws into.
    /// </summary>
    public class Viewport
    {
        public Viewport(int a_x, int a_y, int a_width, int a_height)
        {
            X = a_x;
            Y = a_y;
            Width = a_width;
            Height = a_height;
        }

        public int X { get; }

        public int Y { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
