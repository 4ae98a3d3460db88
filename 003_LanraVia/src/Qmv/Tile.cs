namespace LanraVia.Qmv
{
    /// <summary>
    /// A raster image tile stored in a vector map, with its bounds in degrees.
    /// </summary>
    public class Tile
    {
        public long Id { get; set; }

        public int StyleId { get; set; }

        /// <summary>
        /// The encoded image.
        /// </summary>
        public byte[] Bitmap { get; set; }

        public BoundingBox Boundingbox { get; set; }

        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }

        /// <summary>
        /// The part of the image to show when a tile of a lower level is zoomed in; null for all.
        /// </summary>
        public Eto.Drawing.Rectangle? OverzoomRect { get; set; }
    }
}
