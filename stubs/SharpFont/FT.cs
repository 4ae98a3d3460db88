// Replacement for the native half of SharpFont: the FreeType calls and records it uses, by
// P/Invoke into Debian's libfreetype6. FT_Long, FT_Pos and FT_Fixed are C longs (CLong).
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    internal static unsafe class FT
    {
        private const string Lib = "libfreetype.so.6";

        [DllImport(Lib)]
        public static extern int FT_Init_FreeType(out IntPtr library);

        [DllImport(Lib)]
        public static extern int FT_Done_FreeType(IntPtr library);

        [DllImport(Lib)]
        public static extern int FT_New_Face(IntPtr library, [MarshalAs(UnmanagedType.LPUTF8Str)] string path, CLong faceIndex, out IntPtr face);

        [DllImport(Lib)]
        public static extern int FT_Set_Char_Size(IntPtr face, CLong width, CLong height, uint horizontalResolution, uint verticalResolution);

        [DllImport(Lib)]
        public static extern void FT_Set_Transform(IntPtr face, FT_Matrix* matrix, FT_Vector* delta);

        [DllImport(Lib)]
        public static extern uint FT_Get_Char_Index(IntPtr face, CULong charCode);

        [DllImport(Lib)]
        public static extern int FT_Load_Char(IntPtr face, CULong charCode, int loadFlags);

        [DllImport(Lib)]
        public static extern int FT_Get_Glyph(IntPtr slot, out IntPtr glyph);

        [DllImport(Lib)]
        public static extern int FT_Glyph_Stroke(ref IntPtr glyph, IntPtr stroker, byte destroy);

        [DllImport(Lib)]
        public static extern int FT_Glyph_To_Bitmap(ref IntPtr glyph, int renderMode, FT_Vector* origin, byte destroy);

        [DllImport(Lib)]
        public static extern int FT_Stroker_New(IntPtr library, out IntPtr stroker);

        [DllImport(Lib)]
        public static extern void FT_Stroker_Set(IntPtr stroker, CLong radius, int lineCap, int lineJoin, CLong miterLimit);

        public static void Check(int error)
        {
            if (error != 0)
                throw new InvalidOperationException("FreeType error " + error);
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FT_Vector
        {
            public CLong x;
            public CLong y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FT_Matrix
        {
            public CLong xx;
            public CLong xy;
            public CLong yx;
            public CLong yy;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FT_Bitmap
        {
            public uint rows;
            public uint width;
            public int pitch;
            public byte* buffer;
            public ushort num_grays;
            public byte pixel_mode;
            public byte palette_mode;
            public IntPtr palette;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FT_Glyph_Metrics
        {
            public CLong width;
            public CLong height;
            public CLong horiBearingX;
            public CLong horiBearingY;
            public CLong horiAdvance;
            public CLong vertBearingX;
            public CLong vertBearingY;
            public CLong vertAdvance;
        }

        /// <summary>
        /// FT_FaceRec up to its glyph slot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FT_FaceRec
        {
            public CLong num_faces;
            public CLong face_index;
            public CLong face_flags;
            public CLong style_flags;
            public CLong num_glyphs;
            public IntPtr family_name;
            public IntPtr style_name;
            public int num_fixed_sizes;
            public IntPtr available_sizes;
            public int num_charmaps;
            public IntPtr charmaps;
            public IntPtr generic_data;
            public IntPtr generic_finalizer;
            public CLong bbox_xMin;
            public CLong bbox_yMin;
            public CLong bbox_xMax;
            public CLong bbox_yMax;
            public ushort units_per_EM;
            public short ascender;
            public short descender;
            public short height;
            public short max_advance_width;
            public short max_advance_height;
            public short underline_position;
            public short underline_thickness;
            public IntPtr glyph;
        }

        /// <summary>
        /// FT_GlyphSlotRec up to its bitmap position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FT_GlyphSlotRec
        {
            public IntPtr library;
            public IntPtr face;
            public IntPtr next;
            public uint glyph_index;
            public IntPtr generic_data;
            public IntPtr generic_finalizer;
            public FT_Glyph_Metrics metrics;
            public CLong linearHoriAdvance;
            public CLong linearVertAdvance;
            public FT_Vector advance;
            public uint format;
            public FT_Bitmap bitmap;
            public int bitmap_left;
            public int bitmap_top;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FT_BitmapGlyphRec
        {
            public IntPtr library;
            public IntPtr clazz;
            public uint format;
            public FT_Vector advance;
            public int left;
            public int top;
            public FT_Bitmap bitmap;
        }
    }
}
