using System.Collections.Generic;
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
    }
}
