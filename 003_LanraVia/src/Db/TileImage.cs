using Wj;

namespace LanraVia.Db
{
    /// <summary>
    /// The image of a map tile, as a map reader renders it.
    /// </summary>
    public class TileImage : ABj
    {
        public TileImage(H3X<byte>[,] a_pixels)
            : base(a_pixels)
        {
        }

        public TileImage(int a_width, int a_height)
            : base(a_width, a_height)
        {
        }

        /// <summary>
        /// The encoded image; with a_part only that part of it (the tile of a lower level shown
        /// larger).
        /// </summary>
        public TileImage(byte[] a_encoded, Eto.Drawing.Rectangle? a_part)
            : base(a_part == null ? new ABj(a_encoded).l6a() : new ABj(a_encoded).H6s(a_part.Value.X, a_part.Value.Y, a_part.Value.Width, a_part.Value.Height).l6a())
        {
        }

        /// <summary>
        /// The pixels, [row, column], blue, green, red and alpha.
        /// </summary>
        public H3X<byte>[,] GetPixels()
        {
            return l6a();
        }

        public int BytesPerPixel()
        {
            return 4;
        }
    }
}
