using System.Runtime.InteropServices;

namespace Wj
{
    /// <summary>
    /// Native image file reading and writing, beside the native drawing routines of CvNative.
    /// </summary>
    public static unsafe class L1v
    {
        [DllImport("opencv_world320", EntryPoint = "cvLoadImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern IplImage* yAJ([MarshalAs(UnmanagedType.LPStr)] string fileName, v1m mode);

        [DllImport("opencv_world320", EntryPoint = "cvSaveImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern int rAo([MarshalAs(UnmanagedType.LPStr)] string fileName, IplImage* image, nint parameters);

        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IA4(ref IplImage* image);
    }
}
