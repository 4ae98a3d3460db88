using SylaNor.Maps.Scene;
using Wj;
using Garx7.GM;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// functions to generate tiles
    /// </summary>
    public class EmptyBitmap
    {
        /// <summary>
        /// Shared by every caller of Xp6; it is created on first use and then handed out as the
        /// same instance each time.
        /// </summary>
        static Bitmap _empty = null;

        /// <summary>
        /// returns a 128x128 transparent bitmap with the tile coordinates drawn on it
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap Upd(int x, int y, int z)
        {
            // Tile edge length in pixels. It also sets the label's font size, num / 10 = 12.
            int num = 128;

            // erst ne leere
            Bitmap oa;
            oa = new Bitmap(num, num);
            // A new bitmap is cleared explicitly so that only the label is opaque and whatever
            // lies below the tile shows through.
            oa.ClearTransparent(Color32.Empty);

            Bitmap bb;
            string j = string.Format((string)SJ0.Q903(26844), x, y, z);

            // A new renderer is created for every tile, so no renderer state is carried over
            // between calls.
            SharpfontLabelRenderer bp = new SharpfontLabelRenderer();
            // The label renderer is configured before DrawString, because the properties only affect
            // text rendered after they are set.
            bp.SetRendererProperties(num / 10, 1, 0f);
            bb = bp.DrawString(j, Color<byte>.Black());

            // now blit
            oa.Blit(bb, 4, 4, false);

            return oa;
        }

        /// <summary>
        /// returns a transparent square Bitmap of the specified size
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap Pps(int size)
        {
            // erst ne leere
            Bitmap oa;
            oa = new Bitmap(size, size);
            oa.ClearTransparent(Color32.Empty);
            return oa;
        }

        /// <summary>
        /// returns a cached 10x10 empty bitmap
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap Xp6()
        {
            // Lazy creation without a lock, so concurrent first calls may each build a bitmap
            // before one of them is kept.
            if (_empty == null)
            {
                Color32[,] data = new Color32[10, 10];
                data.Fill(Color32.Empty);
                _empty = new Bitmap(data);
            }
            return _empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EmptyBitmap()
        {
        }
    }
}
