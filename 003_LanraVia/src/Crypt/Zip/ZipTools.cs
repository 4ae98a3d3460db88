/*
 * Compresses and decompresses byte arrays with BZip2 through SharpZipLib and raw Deflate through
 * System.IO.Compression. Compress and Decompress are inverses. UnzipBytesSysIO inflates Deflate
 * data that follows four leading bytes, which it skips. The BZip2 path catches any failure, passes
 * the input to PrintBytes and returns null, while the Deflate paths let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.BZip2;

namespace LanraVia.Crypt.Zip
{
    public class ZipTools
    {
        public static void PrintBytes(byte[] bytes)
        {
            string s = bytes.Length.ToString(" : ");
            // At most the first 64 bytes are formatted, each as two hex digits.
            for (int i = 0; i < Math.Min(64, bytes.Length); i++)
            {
                s += bytes[i].ToString("X2") + ", ";
            }
        }

        public static byte[] UnzipBytesICS(byte[] bytes, int offset = 0)
        {
            try
            {
                // The stream covers the bytes from offset to the end of the array. An offset
                // beyond the array length makes this constructor throw, and the catch turns that
                // into null.
                using (MemoryStream ms = new MemoryStream(bytes, offset, bytes.Length - offset))
                {
                    using (BZip2InputStream zs = new BZip2InputStream(ms))
                    {
                        using (MemoryStream outstream = new MemoryStream())
                        {
                            zs.CopyTo(outstream);
                            return outstream.ToArray();
                        }
                    }
                }
            }
            catch (Exception)
            {
                PrintBytes(bytes);
                return null;
            }
        }

        public static byte[] UnzipBytesSysIO(byte[] bytes)
        {
            // The first four bytes are never read. An array shorter than four bytes makes this
            // constructor throw.
            using (MemoryStream ms = new MemoryStream(bytes, 4, bytes.Length - 4))
            {
                using (DeflateStream zs = new DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    using (MemoryStream outstream = new MemoryStream())
                    {
                        zs.CopyTo(outstream);
                        return outstream.ToArray();
                    }
                }
            }
        }

        public static byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                // Disposing the Deflate stream at the end of this block flushes the last
                // compressed block before ToArray reads the buffer.
                using (DeflateStream gzip = new DeflateStream(output, CompressionLevel.Optimal))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (MemoryStream input = new MemoryStream())
            {
                using (MemoryStream output = new MemoryStream(data))
                {
                    using (DeflateStream gzip = new DeflateStream(output, CompressionMode.Decompress))
                    {
                        gzip.CopyTo(input);
                        // The decompressed bytes land in the stream named input, and the
                        // compressed data is read from the stream named output.
                        return input.ToArray();
                    }
                }
            }
        }
    }
}
