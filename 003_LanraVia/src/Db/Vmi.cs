using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LanraVia.Db
{
    /// <summary>
    /// The native reader and renderer of vector map image files: sessions, open files, image
    /// size, header, rendering into a pixel buffer and the conversion between geo and pixel
    /// positions.
    /// </summary>
    public static class Vmi
    {
        private const string cLibrary = "vmi";

        private static readonly List<IntPtr> _sessions = new List<IntPtr>();

        [StructLayout(LayoutKind.Sequential)]
        public struct DoublePoint
        {
            public double x;
            public double y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DoubleRect
        {
            public double Left;
            public double Top;
            public double Right;
            public double Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct IntPoint
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct IntRect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        #region Native

        [DllImport(cLibrary, EntryPoint = "VmiCreateSession", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NativeCreateSession();

        [DllImport(cLibrary, EntryPoint = "VmiCloseSession", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NativeCloseSession(IntPtr a_session);

        [DllImport(cLibrary, EntryPoint = "VmiStartLogging", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartLogging();

        [DllImport(cLibrary, EntryPoint = "VmiOpenMapFile", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr OpenMapFile(IntPtr a_session, string a_filename, string a_password, ref DoubleRect a_bounds);

        [DllImport(cLibrary, EntryPoint = "VmiCloseMapFile", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseMapFile(IntPtr a_session, IntPtr a_file);

        [DllImport(cLibrary, EntryPoint = "VmiGetMapImageSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetMapImageSize(IntPtr a_file, ref IntRect a_size);

        [DllImport(cLibrary, EntryPoint = "VmiGetMapHeaderValues", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NativeGetMapHeaderValues(IntPtr a_file, out IntPtr a_name, out IntPtr a_info, out int a_zoom);

        [DllImport(cLibrary, EntryPoint = "VmiSetSessionContext", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetSessionContext();

        [DllImport(cLibrary, EntryPoint = "VmiRestoreSessionContext", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RestoreSessionContext(IntPtr a_old);

        [DllImport(cLibrary, EntryPoint = "VmiRenderImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RenderImage(IntPtr a_file, IntPtr a_pixels, ref IntRect a_tile, ref IntRect a_size, [MarshalAs(UnmanagedType.I1)] bool a_bgr);

        [DllImport(cLibrary, EntryPoint = "VmiGeoToPixel", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GeoToPixel(IntPtr a_file, ref DoublePoint a_geo, ref IntPoint a_pixel);

        [DllImport(cLibrary, EntryPoint = "VmiPixelToGeo", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PixelToGeo(IntPtr a_file, ref IntPoint a_pixel, ref DoublePoint a_geo);

        #endregion

        public static IntPtr CreateSession()
        {
            IntPtr session = NativeCreateSession();
            if (session != IntPtr.Zero)
                lock (_sessions)
                    _sessions.Add(session);
            return session;
        }

        public static void CloseSession(IntPtr a_session)
        {
            lock (_sessions)
                _sessions.Remove(a_session);
            NativeCloseSession(a_session);
        }

        /// <summary>
        /// Closes the sessions still open (at program end); without any the library is not touched.
        /// </summary>
        public static void CloseAll()
        {
            IntPtr[] sessions;
            lock (_sessions)
            {
                sessions = _sessions.ToArray();
                _sessions.Clear();
            }
            foreach (var session in sessions)
                NativeCloseSession(session);
        }

        public static void GetMapHeaderValues(IntPtr a_file, out string a_name, out string a_info, out int a_zoom)
        {
            NativeGetMapHeaderValues(a_file, out IntPtr name, out IntPtr info, out a_zoom);
            a_name = Marshal.PtrToStringUni(name);
            a_info = Marshal.PtrToStringUni(info);
        }
    }
}
