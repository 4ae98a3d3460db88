using System.Collections.Generic;
using System.Linq;
using BelviVo.Settings;
using LanraVia.Db;
using Xunit;

namespace BelviVo.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void UserSettingsSavedAndLoadedAgainKeepKeysAndChoices()
        {
            var settings = new SettingsUser
            {
                Connections = new List<Connection>(),
                SaveCloudCredentials = false
            };
            settings.Keys["dropbox"] = "token-1";

            SettingsUser copy = settings.lSo();

            Assert.NotSame(settings, copy);
            Assert.Empty(copy.Connections);
            Assert.Equal("token-1", copy.Keys["dropbox"]);
            Assert.False(copy.SaveCloudCredentials);
        }

        [Fact]
        public void TheSettingsPanelsShowTheSettingsTheyEdit()
        {
            var platform = PackagesTests.MenuPlatform.WithHandlers();
            using (platform.Context)
            {
                var gps = new GpsSettings { AlwaysActivateTouchscreenmode = false, AutoCenterLocation = false };
                gps.GetMapGroup();
                gps.GetPOIGroup();
                var output = gps.GetOutputGroup();

                var touchscreen = output.Children.OfType<Eto.Forms.CheckBox>().Single(c => c.Text == QvLoc.Resources.Resources7.r0756);
                Assert.False(touchscreen.Checked);

                // The grid's width picker shows the factor it edits.
                var grid = new LanraVia.Geo.GridSettings { Unit = LanraVia.Geo.eGridUnit.Degree, Factor = 0.5f };
                var factor = ((Eto.Forms.GroupBox)new UnitsSettings().GetGridSettingPanel(grid)).Children.OfType<BelviVo.UI.OptionPicker<float>>().Single();
                Assert.Equal(0.5f, factor.SelectedItem);
            }
        }
    }
}
