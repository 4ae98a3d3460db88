// Replacement for LibTIFF of the LibTIFF wrapper (LibTiffNet), a P/Invoke wrapper over libtiff's
// TIFFOpen, TIFFGetField, TIFFReadRGBATile, ...: hands on to the served managed libtiff port
// BitMiracle.LibTiff.NET. A file is known by a handle, as libtiff's TIFF*.
using System;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace LibTiffNet
{
    public static class LibTIFF
    {
        public static IntPtr Open(string fileName, string mode)
        {
            Tiff tiff = Tiff.Open(fileName, mode);
            return tiff == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(tiff));
        }

        public static void Close(IntPtr tiff)
        {
            GCHandle handle = GCHandle.FromIntPtr(tiff);
            ((Tiff)handle.Target).Close();
            handle.Free();
        }

        public static bool IsTiled(IntPtr tiff)
        {
            return Get(tiff).IsTiled();
        }

        public static bool SetDirectory(IntPtr tiff, ushort directory)
        {
            return Get(tiff).SetDirectory((short)directory);
        }

        public static bool GetField(IntPtr tiff, TIFFTAG tag, out int value)
        {
            FieldValue[] field = Get(tiff).GetField((TiffTag)tag);
            value = field == null ? 0 : field[0].ToInt();
            return field != null;
        }

        public static bool GetField(IntPtr tiff, TIFFTAG tag, out uint value)
        {
            FieldValue[] field = Get(tiff).GetField((TiffTag)tag);
            value = field == null ? 0 : field[0].ToUInt();
            return field != null;
        }

        public static bool GetField(IntPtr tiff, TIFFTAG tag, out ushort value)
        {
            FieldValue[] field = Get(tiff).GetField((TiffTag)tag);
            value = field == null ? (ushort)0 : field[0].ToUShort();
            return field != null;
        }

        /// <summary>
        /// Reads the tile that holds pixel x, y as packed ABGR pixels, bottom row first, into a
        /// buffer of tile width * tile length pixels, as TIFFReadRGBATile does.
        /// </summary>
        public static bool ReadTileRGBA(IntPtr tiff, int x, int y, IntPtr raster)
        {
            Tiff file = Get(tiff);
            int width = file.GetField(TiffTag.TILEWIDTH)[0].ToInt();
            int length = file.GetField(TiffTag.TILELENGTH)[0].ToInt();
            var pixels = new int[width * length];
            bool ok = file.ReadRGBATile(x, y, pixels);
            Marshal.Copy(pixels, 0, raster, pixels.Length);
            return ok;
        }

        internal static Tiff Get(IntPtr tiff)
        {
            return (Tiff)GCHandle.FromIntPtr(tiff).Target;
        }
    }
}
