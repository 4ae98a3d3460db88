/*
 * Converts text to and from GZip-compressed bytes, optionally wrapped as a Base64 string. Zip
 * encodes the string as UTF-8 and compresses it, and Unzip decompresses and decodes the result as
 * UTF-8, so text made by Zip round-trips. Both stream through the private chunked CopyTo, and Test
 * runs both round trips.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LanraVia.Crypt.Zip
{
    public class CompressTools
    {
        public static string ZipAsBase64(string str)
        {
            var s = Zip(str);
            return s.ArrayToBase64String();
        }

        public static byte[] Zip(string str)
        {
            using (var inputStream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                using (var outputStream = new MemoryStream())
                {
                    // The GZip stream is disposed before ToArray so that its final block and
                    // footer reach outputStream. ToArray still works on the closed MemoryStream.
                    using (var gZipStream = new GZipStream(outputStream, CompressionMode.Compress))
                        CopyTo(inputStream, gZipStream);
                    return outputStream.ToArray();
                }
            }
        }

        public static string UnzipFromBase64(string str)
        {
            byte[] bytes = str.ArrayFromBase64String();
            string s = Unzip(bytes);
            return s;
        }

        public static string Unzip(byte[] bytes)
        {
            using (var inputStream = new MemoryStream(bytes))
            {
                using (var outputStream = new MemoryStream())
                {
                    using (var gZipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                        CopyTo(gZipStream, outputStream);
                    // The bytes are decoded as UTF-8 to match Zip, so GZip data holding text in
                    // another encoding comes out garbled.
                    return Encoding.UTF8.GetString(outputStream.ToArray());
                }
            }
        }

        /// <summary>
        /// We cannot use the CopyTo function here, because
        /// Windows Phone 8.0 does not support it.
        /// </summary>
        static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];

            int cnt;

            // A Read result of 0 marks the end of the source. Each pass writes only the cnt bytes
            // actually read, which can be fewer than 4096.
            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }

        public static void Test(string value)
        {
            string s = LanraVia.Crypt.Zip.CompressTools.Unzip(LanraVia.Crypt.Zip.CompressTools.Zip(value).ArrayToBase64String().ArrayFromBase64String());
            bool success = value == s;

            s = CompressTools.UnzipFromBase64(CompressTools.ZipAsBase64(value));
            success = value == s;
        }

    }
}
