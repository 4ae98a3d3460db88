// Replacement for Face of SharpFont: a font face loaded from a file (FT_Face), with its glyph slot.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    [Flags]
    public enum LoadFlags
    {
        Render = 0x4,
        NoBitmap = 0x8
    }

    public enum LoadTarget
    {
        Normal = 0
    }

    public unsafe class Face
    {
        private readonly IntPtr _handle;

        public Face(Library library, string path)
        {
            FT.Check(FT.FT_New_Face(library.Handle, path, new CLong(0), out _handle));
        }

        public GlyphSlot Glyph => new GlyphSlot(((FT.FT_FaceRec*)_handle)->glyph);

        /// <summary>
        /// Sizes in 26.6 points at the given resolution in dots per inch; 0 takes the other value.
        /// </summary>
        public void SetCharSize(Fixed26Dot6 width, Fixed26Dot6 height, uint horizontalResolution, uint verticalResolution)
        {
            FT.Check(FT.FT_Set_Char_Size(_handle, width.Value, height.Value, horizontalResolution, verticalResolution));
        }

        public void SetTransform()
        {
            FT.FT_Set_Transform(_handle, null, null);
        }

        public void SetTransform(FTMatrix matrix)
        {
            FT.FT_Matrix native = matrix.ToNative();
            FT.FT_Set_Transform(_handle, &native, null);
        }

        public uint GetCharIndex(uint charCode)
        {
            return FT.FT_Get_Char_Index(_handle, new CULong(charCode));
        }

        public void LoadChar(uint charCode, LoadFlags flags, LoadTarget target)
        {
            FT.Check(FT.FT_Load_Char(_handle, new CULong(charCode), (int)flags | (int)target));
        }
    }
}
