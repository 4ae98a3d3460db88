// Replacement for Glyph of SharpFont: a glyph image taken out of its slot (FT_Glyph), to stroke and
// render.
using System;

namespace SharpFont
{
    public enum RenderMode
    {
        Normal = 0
    }

    public unsafe class Glyph
    {
        private IntPtr _handle;

        internal Glyph(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// The glyph's outline stroked; with destroy this glyph is freed.
        /// </summary>
        public Glyph Stroke(Stroker stroker, bool destroy)
        {
            IntPtr glyph = _handle;
            FT.Check(FT.FT_Glyph_Stroke(ref glyph, stroker.Handle, destroy ? (byte)1 : (byte)0));
            if (destroy)
                _handle = IntPtr.Zero;
            return new Glyph(glyph);
        }

        /// <summary>
        /// Turns this glyph into a bitmap glyph; with destroy the outline is freed.
        /// </summary>
        public void ToBitmap(RenderMode renderMode, FTVector26Dot6 origin, bool destroy)
        {
            FT.FT_Vector native = origin.ToNative();
            FT.Check(FT.FT_Glyph_To_Bitmap(ref _handle, (int)renderMode, &native, destroy ? (byte)1 : (byte)0));
        }

        public BitmapGlyph ToBitmapGlyph()
        {
            return new BitmapGlyph(new FTBitmap(((FT.FT_BitmapGlyphRec*)_handle)->bitmap));
        }
    }
}
