// Replacement for libraw_iparams_t of the LibRaw wrapper: the camera and colour facts of an opened
// file (LibRaw 0.20 layout).
using System;
using System.Runtime.InteropServices;

namespace QvxPhotos.LibRAW
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct libraw_iparams_t
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string guard;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string make;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string model;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string software;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string normalized_make;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string normalized_model;
        public uint maker_index;
        public uint raw_count;
        public uint dng_version;
        public uint is_foveon;
        public int colors;
        public uint filters;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] xtrans;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] xtrans_abs;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string cdesc;
        public uint xmplen;
        public IntPtr xmpdata;
    }
}
