using System;
using System.Security.Cryptography;
using System.Text;
using Wj;
using Xunit;

namespace BelviVo.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void LicenceRecordOfAnotherComputerDoesNotBelongHere()
        {
            Assert.True(kFH.L50(kFH.X5P().Xv()));
            Assert.False(kFH.L50("another-computer"));
            Assert.False(kFH.L50(""));
        }

        [Fact]
        public void MadeUpActivationCodeIsRefused()
        {
            string code = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"ID\":\"1\",\"ClientId\":1,\"DeviceId\":1,\"Modules\":[{\"ArticleNr\":\"A\",\"SerialNr\":\"S\",\"UsageDays\":365}]}"));

            Assert.ThrowsAny<CryptographicException>(() => HjB.elQ(code));
        }
    }
}
