using System;
using System.Runtime.InteropServices;

namespace Galtevio
{
    /// <summary>
    /// The capture functions of OpenCV's C interface (the library the Wj image code calls too).
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("opencv_world320", EntryPoint = "cvReleaseCapture", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CaptureRelease(ref IntPtr capture);

        [DllImport("opencv_world320", EntryPoint = "cvQueryFrame", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CaptureQueryFrame(IntPtr capture);

        [DllImport("opencv_world320", EntryPoint = "cvGetCaptureProperty", CallingConvention = CallingConvention.Cdecl)]
        public static extern double CaptureGetProperty(IntPtr capture, CaptureProperty property);

        [DllImport("opencv_world320", EntryPoint = "cvSetCaptureProperty", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureSetProperty(IntPtr capture, CaptureProperty property, double value);

        [DllImport("opencv_world320", EntryPoint = "cvGetCaptureDomain", CallingConvention = CallingConvention.Cdecl)]
        public static extern OpenMode CaptureGetType(IntPtr capture);
    }
}
