/*
 * Declares entry points into the native OpenCV C library and builds image operations on them as
 * extension methods. The warp helpers create a native float matrix, fill it, apply the warp and
 * release the matrix within one call. The polygon helpers pin each managed point array, pass the
 * pinned addresses to native drawing, and free the pins afterwards. Translucent outlines come from
 * blending a clone taken before drawing with the drawn image.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Wj
{
    /// <summary>
    /// Every entry uses the Cdecl convention, and text parameters are marshaled as ANSI strings.
    /// </summary>
    internal static unsafe class CvNative
    {
        [DllImport("opencv_world320", EntryPoint = "cvCloneImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern IplImage* CloneImage(IplImage* image);
        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseImage(ref IplImage* image);
        [DllImport("opencv_world320", EntryPoint = "cvAddWeighted", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddWeighted(IplImage* first, double alpha, IplImage* second, double beta, double gamma, IplImage* destination);
        [DllImport("opencv_world320", EntryPoint = "cvPolyLine", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PolyLine(IplImage* image, [In] IntPtr[] points, [In] int[] pointCounts, int contourCount, [MarshalAs(UnmanagedType.Bool)] bool isClosed, Wj.bF2 color, int thickness, Wj.QFh lineType, int shift);
        [DllImport("opencv_world320", EntryPoint = "cvFillPoly", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FillPoly(IplImage* image, [In] IntPtr[] points, [In] int[] pointCounts, int contourCount, Wj.bF2 color, Wj.QFh lineType, int shift);
        [DllImport("opencv_world320", EntryPoint = "cvResize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Resize(IplImage* source, IplImage* destination, xFt interpolation = xFt.Linear);
        [DllImport("opencv_world320", EntryPoint = "cv2DRotationMatrix", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RotationMatrix2D(Qwb center, double angle, double scale, IntPtr mapMatrix);
        [DllImport("opencv_world320", EntryPoint = "cvWarpAffine", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WarpAffine(IplImage* source, IplImage* destination, IntPtr mapMatrix, sF8 flags, Wj.bF2 fillValue);
        [DllImport("opencv_world320", EntryPoint = "cvCreateMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateMat(int rows, int columns, iFS type);
        [DllImport("opencv_world320", EntryPoint = "cvReleaseMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseMat(ref IntPtr mat);
        [DllImport("opencv_world320", EntryPoint = "cvrotate", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Rotate(IplImage* source, IplImage* destination, int mode);
        [DllImport("opencv_world320", EntryPoint = "cvGetPerspectiveTransform", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPerspectiveTransform(Wj.Qwb[] sourcePoints, Wj.Qwb[] destinationPoints, IntPtr mapMatrix);
        [DllImport("opencv_world320", EntryPoint = "cvWarpPerspective", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WarpPerspective(IplImage* source, IplImage* destination, IntPtr mapMatrix, sF8 flags, Wj.bF2 fillValue);
        [DllImport("opencv_world320", EntryPoint = "cvInitFont", CallingConvention = CallingConvention.Cdecl)]
        public static extern void InitFont(ref Wj.CFn font, zFP fontFace, double horizontalScale, double verticalScale, double shear, int thickness, Wj.QFh lineType);
        [DllImport("opencv_world320", EntryPoint = "cvPutText", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PutText(IplImage* image, [MarshalAs(UnmanagedType.LPStr)] string text, Wj.IntPoint origin, ref Wj.CFn font, Wj.bF2 color);
        [DllImport("opencv_world320", EntryPoint = "cvGetTextSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetTextSize([MarshalAs(UnmanagedType.LPStr)] string text, ref Wj.CFn font, ref Wj.FwN size, ref int baseline);
    }
    /// <summary>
    /// Converts byte colors into the four-channel scalar that the drawing calls take; the first
    /// method fixes the fourth channel at 255, the second copies all four.
    /// </summary>
    internal static class ScalarExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Wj.bF2 ToOpaqueScalar(this Wj.s3F<byte> color)
        {
            return new Wj.bF2()
            {
                isl = color.E0o,
                usQ = color.J0E,
                csF = color.C0C,
                LsK = 255
            };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Wj.bF2 ToScalar(this Wj.H3X<byte> color)
        {
            return new Wj.bF2()
            {
                isl = color.tPf,
                usQ = color.QPH,
                csF = color.LPn,
                LsK = color.APg,
            };
        }
    }
    public static class BFg
    {
        /// <summary>
        /// Rotates source by angle about its center, computed with integer division (640x480 gives
        /// 320,240), at scale 1 into destination. It uses a 2x3 float affine matrix, and areas
        /// falling outside the source are filled with the zero scalar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Ssy(this IplImage source, IplImage destination, double angle)
        {
            IntPtr matrix = default;
            Wj.bF2 fillValue = default;
            matrix = Wj.CvNative.CreateMat(2, 3, iFS.Float);
            Wj.CvNative.RotationMatrix2D(new Wj.Qwb(source.Width / 2, source.Height / 2), angle, 1, matrix);
            Wj.CvNative.WarpAffine(&source, &destination, matrix, sF8.Linear | sF8.FillOutliers, fillValue);
            Wj.CvNative.ReleaseMat(ref matrix);
        }
        /// <summary>
        /// The point arguments are cast to Qwb arrays, so any other type throws
        /// InvalidCastException. The arrays give the point pairs from which
        /// cvGetPerspectiveTransform fills the 3x3 matrix, which is then applied with linear
        /// interpolation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void JsL(this IplImage source, IplImage destination, object sourcePoints, object destinationPoints)
        {
            IntPtr matrix = default;
            matrix = Wj.CvNative.CreateMat(3, 3, iFS.Float);
            Wj.CvNative.GetPerspectiveTransform((Wj.Qwb[])sourcePoints, (Wj.Qwb[])destinationPoints, matrix);
            Wj.CvNative.WarpPerspective(&source, &destination, matrix, sF8.Linear, default(Wj.bF2));
            Wj.CvNative.ReleaseMat(ref matrix);
        }
        /// <summary>
        /// With Auto, interpolation is chosen by comparing pixel counts. For example, 320x240
        /// (76800) into 640x480 (307200) is an enlargement and picks Cubic, while an equal or
        /// smaller target picks Area.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Lsv(this IplImage source, IplImage destination, Wj.xFt interpolation = Wj.xFt.Auto)
        {
            if (interpolation == xFt.Auto)
            {
                if (source.Width * source.Height < destination.Width * destination.Height)
                    interpolation = xFt.Cubic;
                else
                    interpolation = xFt.Area;
            }
            Wj.CvNative.Resize(&source, &destination, interpolation);
        }
        /// <summary>
        /// Draws each point array in b as a polyline of thickness d, closed when e is true, in
        /// color c.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void ks3(this IplImage a, System.Collections.Generic.List<Wj.IntPoint[]> b, Wj.H3X<byte> c, int d, bool e)
        {
            double f = 0;
            double g = 0;
            Wj.IplImage* h = null;
            // Only an alpha strictly between 0 and 255 triggers blending; 0 and 255 both draw
            // straight onto the image. For alpha 64, g is about 0.251 and f about 0.749.
            if (c.APg > 0 && c.APg < 255)
            {
                h = Wj.CvNative.CloneImage(&a);
                g = c.APg / 255.0;
                f = 1.0 - g;
            }
            int[] i = new int[b.Count];
            GCHandle[] j = new GCHandle[b.Count];
            IntPtr[] k = new IntPtr[b.Count];
            for (int l = 0; l < b.Count; ++l)
            {
                // Pinning keeps the garbage collector from moving the arrays while native code
                // reads them through the raw addresses; the pins are freed once PolyLine returns.
                j[l] = GCHandle.Alloc(b[l], GCHandleType.Pinned);
                k[l] = j[l].AddrOfPinnedObject();
                i[l] = b[l].Length;
            }
            CvNative.PolyLine(&a, k, i, b.Count, e, c.ToScalar(), d, Wj.QFh.L8, 0);
            for (int m = 0; m < b.Count; ++m)
                j[m].Free();
            // f is positive only when the clone was made. The result becomes f times the
            // pre-drawing clone plus g times the drawn image, which leaves the lines at weight g,
            // and then the clone is released.
            if (f > 0)
            {
                Wj.CvNative.AddWeighted(h, f, &a, g, 0, &a);
                Wj.CvNative.ReleaseImage(ref h);
            }
        }
        /// <summary>
        /// Fills all polygons in b with color c in a single native call, pinning the arrays the
        /// same way as the outline method. Alpha is not blended here; it goes only into the fourth
        /// scalar channel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Qsx(this IplImage a, System.Collections.Generic.List<Wj.IntPoint[]> b, Wj.H3X<byte> c)
        {
            int[] d = new int[b.Count];
            GCHandle[] e = new GCHandle[b.Count];
            IntPtr[] f = new IntPtr[b.Count];
            for (int g = 0; g < b.Count; ++g)
            {
                e[g] = GCHandle.Alloc(b[g], GCHandleType.Pinned);
                f[g] = e[g].AddrOfPinnedObject();
                d[g] = b[g].Length;
            }
            CvNative.FillPoly(&a, f, d, b.Count, c.ToScalar(), Wj.QFh.L8, 0);
            for (int h = 0; h < b.Count; ++h)
                e[h].Free();
        }
        /// <summary>
        /// text is cast to string, so a non-string argument throws InvalidCastException. The font
        /// is passed by reference to the method's own parameter copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void bsp(this IplImage image, object text, Wj.CFn font, Wj.IntPoint origin, Wj.H3X<byte> color)
        {
            CvNative.PutText(&image, (string)text, origin, ref font, color.ToScalar());
        }
    }
}
