// Replacement for FTBitmap of SharpFont: a rendered glyph bitmap (FT_Bitmap), copied out of
// FreeType's memory when it is taken.
using System.Runtime.InteropServices;

namespace SharpFont
{
    public enum PixelMode
    {
        Gray = 2
    }

    public unsafe class FTBitmap
    {
        internal FTBitmap(FT.FT_Bitmap bitmap)
        {
            Width = (int)bitmap.width;
            Rows = (int)bitmap.rows;
            Pitch = bitmap.pitch;
            PixelMode = (PixelMode)bitmap.pixel_mode;
            BufferData = new byte[System.Math.Abs(Pitch) * Rows];
            if (BufferData.Length > 0)
                Marshal.Copy((System.IntPtr)bitmap.buffer, BufferData, 0, BufferData.Length);
        }

        public int Width { get; }
        public int Rows { get; }
        public int Pitch { get; }
        public PixelMode PixelMode { get; }
        public byte[] BufferData { get; }

        /// <summary>
        /// The pixels are a copy, so the bitmap never goes away with its glyph.
        /// </summary>
        public bool IsDisposed => false;
    }
}
