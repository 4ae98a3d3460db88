// Replacement for BitmapGlyph of SharpFont: a glyph rendered to a bitmap.
namespace SharpFont
{
    public class BitmapGlyph
    {
        internal BitmapGlyph(FTBitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public FTBitmap Bitmap { get; }
    }
}
