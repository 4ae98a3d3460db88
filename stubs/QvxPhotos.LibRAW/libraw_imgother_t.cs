// Replacement for libraw_imgother_t of the LibRaw wrapper: the shot facts of an opened file
// (LibRaw 0.20 layout; the GPS block is kept as bytes).
using System.Runtime.InteropServices;

namespace QvxPhotos.LibRAW
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct libraw_imgother_t
    {
        public float iso_speed;
        public float shutter;
        public float aperture;
        public float focal_len;
        public long timestamp;
        public uint shot_order;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] gpsdata;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] parsed_gps;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string desc;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string artist;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] analogbalance;
    }
}
