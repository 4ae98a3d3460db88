namespace LanraVia.Geo
{
    /// <summary>
    /// The map grid of one unit: line spacing (0 picks one by the zoom, finer with a larger
    /// Factor) and colour.
    /// </summary>
    public class GridSettings
    {
        public eGridUnit Unit { get; set; }

        public double Width { get; set; }

        public float Factor { get; set; } = 1;

        public int Color { get; set; }
    }
}
