using System.Text;
using LanraVia.Crypt;
using LanraVia.Crypt.Blowfish;
using Xunit;

namespace BelviVo.Tests
{
    public class CryptTests
    {
        static byte[] Hex(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = System.Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }

        [Fact]
        public void ChecksumsAndBlowfishMeetTheirReferenceValues()
        {
            var crc = new Crc32();
            crc.AddData(Encoding.ASCII.GetBytes("12345"));
            crc.AddData(Encoding.ASCII.GetBytes("6789"));
            Assert.Equal(0xCBF43926u, crc.Crc32Value);

            Assert.Equal(new byte[8], new BlowfishECB(new byte[8]).Decrypt_ECB(Hex("4EF997456198DD78")));
            Assert.Equal(Hex("FFFFFFFFFFFFFFFF"), new BlowfishECB(Hex("FFFFFFFFFFFFFFFF")).Decrypt_ECB(Hex("51866FD5B85ECB8A")));
            // A rest shorter than a block is left as it is.
            Assert.Equal(Hex("0102"), new BlowfishECB(Hex("0123")).Decrypt_ECB(Hex("0102")));
        }
    }
}
