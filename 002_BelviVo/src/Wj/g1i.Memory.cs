using System;
using System.IO;
using ErxWin.Imaging;
using Galtevio;

namespace Wj
{
    /// <summary>
    /// Encoding to and decoding from bytes, through a temporary file that the native reader and
    /// writer handle.
    /// </summary>
    public static partial class g1i
    {
        private static string TempImagePath(object extension)
        {
            string ext = (string)extension ?? string.Empty;
            if (ext.Length > 0 && ext[0] != '.')
            {
                ext = "." + ext;
            }
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
        }

        /// <summary>
        /// Encodes the pixel array in the format of the extension; the parameters are id and
        /// value pairs ended by 0, or null.
        /// </summary>
        private static unsafe byte[] jra<TColor>(object image, object extension, int[] parameters) where TColor : struct, G3P
        {
            string path = TempImagePath(extension);
            try
            {
                using (J19<TColor> pixels = Y6L.mTd<TColor>(image))
                {
                    IplImage native = IplImageExtensions.ToIplImage(pixels);
                    fixed (int* p = parameters)
                    {
                        L1v.rAo(path, &native, (nint)p);
                    }
                }
                return File.ReadAllBytes(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Decodes encoded bytes (a byte[]) into a pixel array; the read mode must give the
        /// layout of TColor.
        /// </summary>
        private static TColor[,] krL<TColor>(object encoded, v1m mode) where TColor : struct, G3P
        {
            string path = TempImagePath(null);
            File.WriteAllBytes(path, (byte[])encoded);
            try
            {
                using (j1X image = Read(path, mode))
                {
                    return ImageCopy.ToArray((J19<TColor>)image);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Decodes encoded bytes into four-channel pixels, whatever the channels of the file.
        /// </summary>
        public static H3X<byte>[,] YrI(byte[] encoded)
        {
            string path = TempImagePath(null);
            File.WriteAllBytes(path, encoded);
            try
            {
                using (j1X image = Read(path, v1m.Unchanged))
                {
                    return Img.ImageToRgba(image);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
