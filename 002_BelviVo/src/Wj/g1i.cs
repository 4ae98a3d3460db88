/*
 * Reads image files into j1X images, writes images to files, and encodes images into in-memory
 * byte arrays. Reading goes through the private Read, which gets a native IplImage pointer for a
 * v1m mode and wraps it together with a release callback. The typed loaders only cast Read's
 * result. Every save path ends with an IplImage and the file name handed to L1v.rAo; most paths
 * first convert the input to a J19 of a fixed colour type. The encoders check their setting, build
 * an integer parameter array and pass everything to jra, which produces the bytes.
 */
using System;
using Galtevio;

namespace Wj
{
    /// <summary>
    /// 图像文件的读取、保存与编码
    /// </summary>
    public static partial class g1i
    {
        /// <summary>
        /// fileName is cast to string, so any other object throws InvalidCastException. The pointer
        /// from L1v.yAJ is dereferenced at once to build the image. The lambda given to ToImage
        /// captures the pointer variable itself, so the release callback sees the same native image
        /// that was read.
        /// </summary>
        private static unsafe j1X Read(object fileName, v1m mode)
        {
            IplImage* native = L1v.yAJ((string)fileName, mode);
            return IplImageExtensions.ToImage(*native, new Action<object>(state =>
            {
                // A zero pointer skips the release, so IA4 is never handed a null pointer from
                // this callback.
                if ((nuint)native == 0u)
                {
                    return;
                }

                // IA4 takes the pointer by reference, so it can change the captured variable as
                // well as the image it points to.
                L1v.IA4(ref native);
            }));
        }

        /// <summary>
        /// 按原样读取图像文件
        /// </summary>
        public static j1X LoadUnchanged(this object fileName)
        {
            return Read(fileName, v1m.Unchanged);
        }

        /// <summary>
        /// 以彩色读取图像文件
        /// </summary>
        public static J19<s3F<byte>> LoadBgr(this object fileName)
        {
            // Because of the as cast, a colour-mode result that is not a J19<s3F<byte>> becomes
            // null rather than throwing.
            return (object)Read(fileName, v1m.Color) as J19<s3F<byte>>;
        }

        /// <summary>
        /// 以灰度读取图像文件
        /// </summary>
        public static J19<Luminance<byte>> LoadGray(this object fileName)
        {
            // As in LoadBgr, a grayscale result of another type becomes null instead of raising an
            // exception.
            return (object)Read(fileName, v1m.Grayscale) as J19<Luminance<byte>>;
        }

        /// <summary>
        /// 尝试将图像保存到文件。
        /// </summary>
        /// <returns>成功时为 true，图像无法转换时为 false</returns>
        public static unsafe bool TrySave(object image, object fileName)
        {
            // Only the conversion is guarded: false means ToIplImage threw. Any exception from the
            // write call still reaches the caller, and true only means rAo returned. A non-string
            // fileName throws InvalidCastException after the conversion has already succeeded.
            IplImage native = default(IplImage);
            try
            {
                native = IplImageExtensions.ToIplImage(image);
            }
            catch
            {
                return false;
            }

            L1v.rAo((string)fileName, &native, IntPtr.Zero);
            return true;
        }

        /// <summary>
        /// Takes an image that is already a typed J19 and writes it directly, so no intermediate
        /// image is created or disposed.
        /// </summary>
        private static unsafe void Save<TColor>(this J19<TColor> image, object fileName) where TColor : struct, G3P
        {
            IplImage native = IplImageExtensions.ToIplImage(image);
            L1v.rAo((string)fileName, &native, IntPtr.Zero);
        }

        private static unsafe void Save<TColor>(this object image, object fileName) where TColor : struct, G3P
        {
            // The J19 produced by Y6L.mTd is disposed when the block exits, whether the write
            // returns or throws.
            using (J19<TColor> converted = Y6L.mTd<TColor>(image))
            {
                IplImage native = IplImageExtensions.ToIplImage(converted);
                L1v.rAo((string)fileName, &native, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 将图像保存到文件。
        /// </summary>
        public static void Save(this object image, object fileName)
        {
            // The unsuffixed Save always goes through Luminance<byte>, so it writes a gray image
            // whatever the input's own colour type is.
            Save<Luminance<byte>>(image, fileName);
        }

        /// <summary>
        /// The SaveGray*, SaveBgr* and SaveBgra* overloads differ only in the TColor they pass. The
        /// suffix names the element type (SByte is sbyte, Int16 is short, and so on), and no suffix
        /// means byte.
        /// </summary>
        public static void SaveGraySByte(this object image, object fileName)
        {
            Save<Luminance<sbyte>>(image, fileName);
        }

        public static void SaveGrayInt16(this object image, object fileName)
        {
            Save<Luminance<short>>(image, fileName);
        }

        public static void SaveGrayUInt16(this object image, object fileName)
        {
            Save<Luminance<ushort>>(image, fileName);
        }

        public static void SaveGrayInt32(this object image, object fileName)
        {
            Save<Luminance<int>>(image, fileName);
        }

        public static void SaveGraySingle(this object image, object fileName)
        {
            Save<Luminance<float>>(image, fileName);
        }

        public static void SaveGrayDouble(this object image, object fileName)
        {
            Save<Luminance<double>>(image, fileName);
        }

        public static void SaveBgr(this object image, object fileName)
        {
            Save<s3F<byte>>(image, fileName);
        }

        public static void SaveBgrSByte(this object image, object fileName)
        {
            Save<s3F<sbyte>>(image, fileName);
        }

        public static void SaveBgrInt16(this object image, object fileName)
        {
            Save<s3F<short>>(image, fileName);
        }

        public static void SaveBgrUInt16(this object image, object fileName)
        {
            Save<s3F<ushort>>(image, fileName);
        }

        public static void SaveBgrInt32(this object image, object fileName)
        {
            Save<s3F<int>>(image, fileName);
        }

        public static void SaveBgrSingle(this object image, object fileName)
        {
            Save<s3F<float>>(image, fileName);
        }

        public static void SaveBgrDouble(this object image, object fileName)
        {
            Save<s3F<double>>(image, fileName);
        }

        public static void SaveBgra(this object image, object fileName)
        {
            Save<H3X<byte>>(image, fileName);
        }

        public static void SaveBgraSByte(this object image, object fileName)
        {
            Save<H3X<sbyte>>(image, fileName);
        }

        public static void SaveBgraInt16(this object image, object fileName)
        {
            Save<H3X<short>>(image, fileName);
        }

        public static void SaveBgraUInt16(this object image, object fileName)
        {
            Save<H3X<ushort>>(image, fileName);
        }

        public static void SaveBgraInt32(this object image, object fileName)
        {
            Save<H3X<int>>(image, fileName);
        }

        public static void SaveBgraSingle(this object image, object fileName)
        {
            Save<H3X<float>>(image, fileName);
        }

        public static void SaveBgraDouble(this object image, object fileName)
        {
            Save<H3X<double>>(image, fileName);
        }

        /// <summary>
        /// JPEG helpers default to quality 95. The 16 variants use ushort elements instead of byte.
        /// </summary>
        public static byte[] AsJpegGray(this object image, int quality = 95)
        {
            return AsJpeg<Luminance<byte>>(image, quality);
        }

        public static byte[] AsJpegBgr(this object image, int quality = 95)
        {
            return AsJpeg<s3F<byte>>(image, quality);
        }

        public static byte[] AsJpegGray16(this object image, int quality = 95)
        {
            return AsJpeg<Luminance<ushort>>(image, quality);
        }

        public static byte[] AsJpegBgr16(this object image, int quality = 95)
        {
            return AsJpeg<s3F<ushort>>(image, quality);
        }

        /// <summary>
        /// PNG helpers default to compression 3 and have Gray, Bgr and Bgra forms in byte and
        /// ushort.
        /// </summary>
        public static byte[] AsPngGray(this object image, int compression = 3)
        {
            return AsPng<Luminance<byte>>(image, compression);
        }

        public static byte[] AsPngBgr(this object image, int compression = 3)
        {
            return AsPng<s3F<byte>>(image, compression);
        }

        public static byte[] AsPngBgra(this object image, int compression = 3)
        {
            return AsPng<H3X<byte>>(image, compression);
        }

        public static byte[] AsPngGray16(this object image, int compression = 3)
        {
            return AsPng<Luminance<ushort>>(image, compression);
        }

        public static byte[] AsPngBgr16(this object image, int compression = 3)
        {
            return AsPng<s3F<ushort>>(image, compression);
        }

        public static byte[] AsPngBgra16(this object image, int compression = 3)
        {
            return AsPng<H3X<ushort>>(image, compression);
        }

        /// <summary>
        /// The AsBytes helpers pass null parameters, so jra gets no encoder options. The extension
        /// object is passed through unchanged to select the format.
        /// </summary>
        public static byte[] AsBytesGray(this object image, object extension)
        {
            return jra<Luminance<byte>>(image, extension, null);
        }

        public static byte[] AsBytesBgr(this object image, object extension)
        {
            return jra<s3F<byte>>(image, extension, null);
        }

        public static byte[] AsBytesBgra(this object image, object extension)
        {
            return jra<H3X<byte>>(image, extension, null);
        }

        public static byte[] AsBytesGray16(this object image, object extension)
        {
            return jra<Luminance<ushort>>(image, extension, null);
        }

        public static byte[] AsBytesBgr16(this object image, object extension)
        {
            return jra<s3F<ushort>>(image, extension, null);
        }

        public static byte[] AsBytesBgra16(this object image, object extension)
        {
            return jra<H3X<ushort>>(image, extension, null);
        }

        private static byte[] AsJpeg<TColor>(object image, int quality = 95) where TColor : struct, G3P
        {
            // Both bounds are inclusive: 0 and 100 are accepted, while -1 or 101 throws before any
            // conversion or encoding starts.
            if (quality < 0 || quality > 100)
                throw new ArgumentOutOfRangeException(SJ0.Q903(17582));

            // The array holds the code 1, the quality and 0. For example, quality 80 gives {1, 80,
            // 0}.
            var parameters = new[] { 1, quality, 0 };
            return jra<TColor>(image, SJ0.Q903(728), parameters);
        }

        private static byte[] AsPng<TColor>(object image, int compression = 3) where TColor : struct, G3P
        {
            // The accepted range is 0 to 9 inclusive, so a compression of 10 throws before jra is
            // reached.
            if (compression < 0 || compression > 9)
                throw new ArgumentOutOfRangeException(SJ0.Q903(17660));

            // With the default compression of 3, the array is {16, 3, 0}.
            var parameters = new[] { 16, compression, 0 };
            return jra<TColor>(image, SJ0.Q903(752), parameters);
        }

        /// <summary>
        /// krL is given the colour mode here and the grayscale mode in ToGrayArray, and returns the
        /// pixels as a two-dimensional array of the requested colour type.
        /// </summary>
        public static s3F<byte>[,] ToBgrArray(this object image)
        {
            return krL<s3F<byte>>(image, v1m.Color);
        }

        public static Luminance<byte>[,] ToGrayArray(this object image)
        {
            return krL<Luminance<byte>>(image, v1m.Grayscale);
        }
    }
}
