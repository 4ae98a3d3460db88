// Replacement for libraw_decoder_info_t of the LibRaw wrapper: the decoder LibRaw chose for a file.
using System.Runtime.InteropServices;

namespace QvxPhotos.LibRAW
{
    [StructLayout(LayoutKind.Sequential)]
    public struct libraw_decoder_info_t
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string decoder_name;
        public uint decoder_flags;
    }
}
