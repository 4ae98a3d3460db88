namespace LanraVia
{
    /// <summary>
    /// A pixel position: column X, row Y.
    /// </summary>
    public class PixelPoint
    {
        public PixelPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }
}
