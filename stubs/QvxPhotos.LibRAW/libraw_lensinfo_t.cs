// Replacement for libraw_lensinfo_t of the LibRaw wrapper: the lens facts of an opened file
// (LibRaw 0.20 layout, read up to the lens name of the maker notes).
using System.Runtime.InteropServices;

namespace QvxPhotos.LibRAW
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct libraw_lensinfo_t
    {
        public float MinFocal;
        public float MaxFocal;
        public float MaxAp4MinFocal;
        public float MaxAp4MaxFocal;
        public float EXIF_MaxAp;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string LensMake;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Lens;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string LensSerial;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string InternalLensSerial;
        public ushort FocalLengthIn35mmFormat;
        /// <summary>
        /// The Nikon (8 bytes) and DNG (16 bytes) lens blocks.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] nikon_dng;
        public libraw_makernotes_lens_t makernotes;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct libraw_makernotes_lens_t
        {
            public ulong LensID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string Lens;
        }
    }
}
