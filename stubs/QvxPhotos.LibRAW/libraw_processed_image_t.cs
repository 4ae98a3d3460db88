// Replacement for libraw_processed_image_t of the LibRaw wrapper: the header of an image that
// libraw_dcraw_make_mem_image returns; its pixels follow from the data field on.
using System.Runtime.InteropServices;

namespace QvxPhotos.LibRAW
{
    [StructLayout(LayoutKind.Sequential)]
    public struct libraw_processed_image_t
    {
        public LibRaw_image_formats type;
        public ushort height;
        public ushort width;
        public ushort colors;
        public ushort bits;
        public uint data_size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] data;
    }
}
