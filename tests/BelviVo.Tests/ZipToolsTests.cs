using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;
using LanraVia.Crypt.Zip;
using Xunit;

namespace BelviVo.Tests
{
    public class ZipToolsTests
    {
        private static readonly byte[] Text = Encoding.UTF8.GetBytes("Waypoint 48.137 11.575; Waypoint 48.138 11.576; Waypoint 48.137 11.575");

        [Fact]
        public void CompressThenDecompressGivesTheInputBack()
        {
            byte[] packed = ZipTools.Compress(Text);

            Assert.NotEqual(Text, packed);
            Assert.Equal(Text, ZipTools.Decompress(packed));
        }

        [Fact]
        public void UnzipBytesICSDecodesBZip2FromAnOffset()
        {
            byte[] bzip2;
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(new byte[] { 1, 2, 3 }, 0, 3);
                using (BZip2OutputStream zs = new BZip2OutputStream(ms) { IsStreamOwner = false })
                {
                    zs.Write(Text, 0, Text.Length);
                }
                bzip2 = ms.ToArray();
            }

            Assert.Equal(Text, ZipTools.UnzipBytesICS(bzip2, 3));
        }

        [Fact]
        public void UnzipBytesICSReturnsNullOnBytesThatAreNotBZip2()
        {
            Assert.Null(ZipTools.UnzipBytesICS(Text));
        }
    }
}
