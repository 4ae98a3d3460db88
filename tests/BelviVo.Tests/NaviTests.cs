using System;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Files;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using Xunit;

namespace BelviVo.Tests
{
    public class NaviTests
    {
        [Fact]
        public async Task RoutingFilesAreImportedFoundAndOldOnesOffered()
        {
            string dir = Path.Combine(Path.GetTempPath(), "core-navi-" + Guid.NewGuid().ToString("N"));
            string routing = Path.Combine(dir, "routing");
            string packages = Path.Combine(dir, "packages");
            Directory.CreateDirectory(routing);
            Directory.CreateDirectory(packages);
            try
            {
                File.WriteAllBytes(Path.Combine(packages, "old.qmr"), new byte[3]);
                string download = Path.Combine(dir, "alps.qmr");
                File.WriteAllBytes(download, new byte[3]);
                int changes = 0;
                Action changed = () => changes++;
                RouterDbFactory.OnRouterDbsChanged += changed;
                try
                {
                    RouterDbFactory.Init(routing, packages, 9, new LocalFileOperations(dir));
                    Assert.False(RouterDbFactory.CheckIsThereAnyQmr(out string none));
                    Assert.NotNull(none);

                    Assert.True(await RouterDbFactory.Import(download));
                    Assert.False(await RouterDbFactory.Import(Path.Combine(dir, "notes.txt")));
                    Assert.Equal(new[] { "alps" }, RouterDbFactory.GetNames(OptionFlags.Itinero4));
                    Assert.Empty(RouterDbFactory.GetFiles(OptionFlags.Ors));
                    Assert.Equal(Path.Combine(routing, "alps.qmr"), RouterDbFactory.FindFile("ALPS", OptionFlags.Itinero4, ""));
                    Assert.Equal("", RouterDbFactory.FindFile("pyrenees", OptionFlags.Itinero4, ""));
                    Assert.True(changes >= 2);

                    Assert.True(RouterDbFactory.CheckDeleteOldQmr(out string question));
                    Assert.Contains("old.qmr", question);
                    RouterDbFactory.DeleteOldQmr(out _);
                    Assert.False(File.Exists(Path.Combine(packages, "old.qmr")));
                    Assert.False(RouterDbFactory.CheckDeleteOldQmr(out _));
                }
                finally
                {
                    RouterDbFactory.OnRouterDbsChanged -= changed;
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public async Task RouteWithoutEngineIsJoinedByStraightLines()
        {
            var routex = new LanraVia.Db.RouteEx(new LanraVia.Db.Route { Profile = Profile.NoProfile }, null);
            foreach (var (lat, lon) in new[] { (47.0, 11.0), (47.0, 11.01), (47.02, 11.01) })
                routex.AddPoint(new LanraVia.Db.Waypoint { Lat = lat, Lon = lon }, -1);
            NaviStatus status = await routex.CalculateAsync(null, false);
            Assert.True(status.ResultOk);
            Assert.Equal(3, routex.Mark.Navitrack.Count);
            Assert.Equal(2224, Math.Round(routex.RWPs[2].TotalMeters - routex.RWPs[1].TotalMeters));
            Assert.Equal(routex.RWPs[2].TotalMeters, routex.Mark.LengthMeters);
            Assert.Equal(90, routex.RWPs[1].Course, 0);
        }

        [Fact]
        public void ProfilesSplitVehicleAndEngine()
        {
            var offline = new Profile((int)(OptionFlags.Itinero4 | OptionFlags.Bicycle | OptionFlags.SHORTEST), null, null);
            Assert.Equal(OptionFlags.Itinero4, offline.Engine);
            Assert.True(offline.HasFlag(OptionFlags.Bicycle) && !offline.HasFlag(OptionFlags.Car));
            Assert.True(offline.HasRouterDb);
            Assert.False(Profile.IsOk(offline, out string error));
            Assert.NotNull(error);
            offline.RouterDb = "alps.qmr";
            Assert.True(Profile.IsOk(offline, out _));

            var online = new Profile(OptionFlags.Ors | OptionFlags.Car) { MoreOptions = MoreOptionFlags.TOLL };
            Assert.True(online.HasOption(MoreOptionFlags.TOLL) && !online.HasOption(MoreOptionFlags.FERRIES));
            Assert.False(online.HasRouterDb);
            Assert.True(Profile.NoProfile.IsOffroad);
        }
    }
}
