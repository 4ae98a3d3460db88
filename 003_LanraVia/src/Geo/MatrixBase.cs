namespace LanraVia.Geo
{
    /// <summary>
    /// The size of a drawing surface.
    /// </summary>
    public class MatrixBase
    {
        public float Width { get; set; }

        public float Height { get; set; }
    }
}
