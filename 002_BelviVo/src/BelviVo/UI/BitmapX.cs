using Wj;

namespace BelviVo.UI
{
    /// <summary>
    /// A BGRA picture (ABj) that icons are blitted into (FsC) and that is shown as a panel icon.
    /// </summary>
    public class BitmapX : ABj
    {
        public BitmapX(int width, int height)
            : base(width, height)
        {
        }

        public BitmapX(H3X<byte>[,] pixels)
            : base(pixels)
        {
        }

        public int Height => q6L();
    }
}
