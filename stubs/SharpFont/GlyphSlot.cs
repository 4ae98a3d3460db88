// Replacement for GlyphSlot of SharpFont: the glyph last loaded into a face (FT_GlyphSlot).
using System;

namespace SharpFont
{
    public unsafe class GlyphSlot
    {
        private readonly IntPtr _handle;

        internal GlyphSlot(IntPtr handle)
        {
            _handle = handle;
        }

        private FT.FT_GlyphSlotRec* Record => (FT.FT_GlyphSlotRec*)_handle;

        public FTBitmap Bitmap => new FTBitmap(Record->bitmap);

        public int BitmapLeft => Record->bitmap_left;

        public int BitmapTop => Record->bitmap_top;

        public FTVector26Dot6 Advance => new FTVector26Dot6(Record->advance);

        public GlyphMetrics Metrics => new GlyphMetrics(Record->metrics);

        public Glyph GetGlyph()
        {
            FT.Check(FT.FT_Get_Glyph(_handle, out IntPtr glyph));
            return new Glyph(glyph);
        }
    }
}
