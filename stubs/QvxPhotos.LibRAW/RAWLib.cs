// Replacement for RAWLib, the P/Invoke wrapper over LibRaw's C API: the calls the photo code
// makes, into Debian's libraw20 (libraw.so.20), with the option values of LibRaw 0.20.
using System;
using System.Runtime.InteropServices;

namespace QvxPhotos.LibRAW
{
    public enum LibRaw_errors
    {
        LIBRAW_SUCCESS = 0
    }

    public enum LibRaw_init_flags
    {
        LIBRAW_OPTIONS_NONE = 0
    }

    public enum LibRaw_image_formats
    {
        LIBRAW_IMAGE_JPEG = 1,
        LIBRAW_IMAGE_BITMAP = 2
    }

    /// <summary>
    /// Demosaic algorithms (user_qual).
    /// </summary>
    public enum LibRaw_interpolation_quality
    {
        LINEAR = 0,
        VNG = 1
    }

    public enum LibRaw_FBDD_noise_reduction
    {
        FULL_FBDD = 2
    }

    public enum LibRaw_highlight_mode
    {
        CLIP = 0
    }

    public enum LibRaw_output_bps
    {
        BPS8 = 8
    }

    public enum LibRaw_output_color
    {
        RAW = 0
    }

    public enum LibRaw_output_formats
    {
        TIFF = 1
    }

    /// <summary>
    /// Called while LibRaw works on a stage; a return value other than 0 cancels.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ProgressCallback(IntPtr data, int stage, int iteration, int expected);

    public static class RAWLib
    {
        private const string Lib = "libraw.so.20";

        /// <summary>
        /// Kept so that the collector leaves the handler alive while LibRaw holds it.
        /// </summary>
        private static ProgressCallback _progressHandler;

        [DllImport(Lib)]
        public static extern IntPtr libraw_init(LibRaw_init_flags flags);

        [DllImport(Lib)]
        public static extern LibRaw_errors libraw_open_file(IntPtr data, [MarshalAs(UnmanagedType.LPUTF8Str)] string file);

        [DllImport(Lib)]
        public static extern LibRaw_errors libraw_unpack(IntPtr data);

        [DllImport(Lib)]
        public static extern LibRaw_errors libraw_dcraw_process(IntPtr data);

        [DllImport(Lib)]
        public static extern IntPtr libraw_dcraw_make_mem_image(IntPtr data, ref int errorCode);

        [DllImport(Lib)]
        public static extern void libraw_dcraw_clear_mem(IntPtr image);

        [DllImport(Lib)]
        public static extern LibRaw_errors libraw_dcraw_ppm_tiff_writer(IntPtr data, [MarshalAs(UnmanagedType.LPUTF8Str)] string fileName);

        [DllImport(Lib)]
        public static extern void libraw_close(IntPtr data);

        [DllImport(Lib)]
        public static extern IntPtr libraw_strerror(LibRaw_errors error);

        [DllImport(Lib)]
        public static extern IntPtr libraw_strprogress(int stage);

        [DllImport(Lib)]
        public static extern IntPtr libraw_version();

        [DllImport(Lib)]
        public static extern int libraw_versionNumber();

        [DllImport(Lib)]
        public static extern uint libraw_capabilities();

        [DllImport(Lib)]
        public static extern int libraw_cameraCount();

        [DllImport(Lib)]
        public static extern IntPtr libraw_cameraList();

        [DllImport(Lib)]
        public static extern void libraw_set_demosaic(IntPtr data, LibRaw_interpolation_quality value);

        [DllImport(Lib)]
        public static extern void libraw_set_bright(IntPtr data, float value);

        [DllImport(Lib)]
        public static extern void libraw_set_fbdd_noiserd(IntPtr data, LibRaw_FBDD_noise_reduction value);

        [DllImport(Lib)]
        public static extern void libraw_set_gamma(IntPtr data, int index, float value);

        [DllImport(Lib)]
        public static extern void libraw_set_highlight(IntPtr data, LibRaw_highlight_mode value);

        [DllImport(Lib)]
        public static extern void libraw_set_no_auto_bright(IntPtr data, int value);

        [DllImport(Lib)]
        public static extern void libraw_set_output_bps(IntPtr data, LibRaw_output_bps value);

        [DllImport(Lib)]
        public static extern void libraw_set_output_color(IntPtr data, LibRaw_output_color value);

        [DllImport(Lib)]
        public static extern void libraw_set_output_tif(IntPtr data, LibRaw_output_formats value);

        [DllImport(Lib)]
        public static extern void libraw_set_user_mul(IntPtr data, int index, float value);

        public static void libraw_set_progress_handler(IntPtr data, ProgressCallback handler, IntPtr handlerData)
        {
            _progressHandler = handler;
            set_progress_handler(data, handler, handlerData);
        }

        [DllImport(Lib)]
        public static extern int libraw_get_raw_width(IntPtr data);

        [DllImport(Lib)]
        public static extern int libraw_get_raw_height(IntPtr data);

        [DllImport(Lib)]
        public static extern int libraw_get_iwidth(IntPtr data);

        [DllImport(Lib)]
        public static extern int libraw_get_iheight(IntPtr data);

        [DllImport(Lib)]
        public static extern IntPtr libraw_get_iparams(IntPtr data);

        [DllImport(Lib)]
        public static extern IntPtr libraw_get_imgother(IntPtr data);

        [DllImport(Lib)]
        public static extern IntPtr libraw_get_lensinfo(IntPtr data);

        [DllImport(Lib)]
        public static extern LibRaw_errors libraw_get_decoder_info(IntPtr data, IntPtr decoderInfo);

        /// <summary>
        /// The C library's text for an errno value.
        /// </summary>
        [DllImport("libc")]
        public static extern IntPtr strerror(int error);

        [DllImport(Lib, EntryPoint = "libraw_set_progress_handler")]
        private static extern void set_progress_handler(IntPtr data, ProgressCallback handler, IntPtr handlerData);
    }
}
