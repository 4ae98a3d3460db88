using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BelviVo;
using BelviVo.Oem;
using BelviVo.UI;
using QvxUserShared.User;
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

        [Fact]
        public void StartEditionAllowsBasicAndRefusesEveryGatedFeature()
        {
            // gjz is the None edition of the OEM configuration QvxApp starts with; sjG, the edition
            // of an invalid licence, is the same.
            foreach (SjY edition in new SjY[] { new gjz(), new sjG() })
            {
                Assert.True(edition.y1hd(Qjd.Basic));
                Assert.False(edition.y1hd(Qjd.ImportGpx));
                Assert.All(Enum.GetValues<Qjd>().Where(f => f != Qjd.Basic), f => Assert.False(edition.AllowedBusy(f)));
                Assert.False(edition.y1hd(nameof(Qjd.ImportGpx)));
                Assert.Null(edition.GetLicense());
            }
        }

        [Fact]
        public void CommandWithoutAGateStaysOpenInTheStartEdition()
        {
            // Quit, About and the manual are built without a gate; Backup is gated.
            QvxApp.OemConfig ??= new Erxm();
            var quit = new StatusButtonEx((s, e) => { }) { Text = "Quit" };
            var backup = new StatusButtonEx((s, e) => { }) { Text = "Backup", Allowed = Qjd.WriteableDbs };
            Pjf.HlW(new gjz());
            Assert.True(quit.Enabled);
            Assert.Equal("Quit", quit.Text);
            Assert.False(backup.Enabled);
        }

        [Fact]
        public void MissingOrUnreadableLicenceFileGivesNoLicence()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "Licence.dat");
            try
            {
                Assert.Null(new r7F(path).KFY());
                File.WriteAllText(path, " ");
                Assert.Null(new r7F(path).KFY());
                // The account manager resets a file that throws this and starts without a licence.
                File.WriteAllText(path, "{no licence}");
                Assert.ThrowsAny<CryptographicException>(() => new r7F(path).KFY());

                // Without a record it starts a fresh one for this computer: no edition module, no
                // licensed article.
                Jj3 fresh = Jj3.createNew(kFH.X5P().Xv());
                Assert.Null(jjF.X9R(fresh));
                Assert.Equal(ModuleUsageAllowed.NoLicenseForModuleFound, jjF.L9S("NaviC5", fresh, new gjz()));
                Assert.Equal(ModuleUsageAllowed.NoLicenseFound, jjF.L9S("NaviC5", null, new gjz()));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModuleWhoseTermHasRunOutDoesNotCount()
        {
            // The term runs from the first activation, not from the record's creation.
            Uc expired = new Uc { QvArticleNo = "NaviC5", UsageDays = 365, Created = DateTime.Now, Activations = { new l7I { Status = 0, Created = DateTime.Now.AddDays(-400) } } };
            Uc running = new Uc { QvArticleNo = "NaviC1", UsageDays = 365, Created = DateTime.Now.AddDays(-10) };
            Jj3 record = new Jj3 { Modules = new List<Uc> { expired, running } };

            Assert.True(expired.Do());
            Assert.Equal(0, expired.j9s());
            Assert.False(running.Do());
            Assert.Equal(ModuleUsageAllowed.NoLicenseForModuleFound, jjF.L9S("NaviC5", record, new gjz()));
            // A module still in its term gets past the expiry check, and the start edition refuses it.
            Assert.Equal(ModuleUsageAllowed.DeniedByActualVersion, jjF.L9S("NaviC1", record, new gjz()));
        }
    }
}
