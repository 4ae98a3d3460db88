using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using Xunit;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace BelviVo.Tests
{
    [Collection("Db")]
    public class DbTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "dbtests" + Guid.NewGuid().ToString("N"));

        private LocalDbOperations NewOps() => new LocalDbOperations(_home, Path.Combine(_home, "Db"), Path.Combine(_home, "Cache"), null, null);

        private string DbFile => Path.Combine(_home, "Db", "Mine" + FileExtensions.Wj);

        public void Dispose()
        {
            if (Directory.Exists(_home))
                Directory.Delete(_home, true);
        }

        [Fact]
        public void StandardDatabaseIsMadeOnceWithItsTables()
        {
            var ops = NewOps();
            var db = ops.StandardDb(DefaultDbs.DbType.UserInputs);

            Assert.True(File.Exists(Path.Combine(_home, "Db", "UserInputs" + FileExtensions.Wj)));
            Assert.Same(db, ops.StandardDb(DefaultDbs.DbType.UserInputs));
            var cats = db.GetCategories(true).ToList();
            Assert.Contains(cats, c => c.Name == "Overlay" && c.Datatype == eDatatypes.Waypoint && c.IsActive);
            Assert.Contains(cats, c => c.Name == "Routes" && c.Datatype == eDatatypes.Route);
            db.Dispose();

            var again = NewOps().StandardDb(DefaultDbs.DbType.UserInputs);
            var overlay = again.GetOrCreateCategorie("overlay", eDatatypes.Waypoint, out bool isnew);
            Assert.False(isnew);
            Assert.Equal(cats.Count, again.GetCategories(true).Count());
            Assert.Equal(cats.First(c => c.Name == "Overlay").Id, overlay.Id);
            again.GetOrCreateCategorie("Overlay", eDatatypes.Track, out isnew);
            Assert.True(isnew);
        }

        [Fact]
        public async Task WaypointIsWrittenAndReadBack()
        {
            var vm = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            var wp = new Waypoint
            {
                Name = "Hut",
                Info = "open in summer",
                Lat = 47.4211,
                Lon = 10.9853,
                Alt = 2962,
                Datetime = new DateTime(2023, 7, 1, 12, 0, 0, DateTimeKind.Utc),
                Symbol = "hut",
                IdCat = vm.GetOrCreateCategorieId("Huts", eDatatypes.Waypoint),
                Links = Links.Create(new[] { Link.Create("view", "https://example.org/hut.jpg") })
            };
            wp.MarkStyleEx.LabelStatsShow = true;
            await new WaypointEx(wp, vm).Save(false);
            Assert.NotEqual(0, wp.Id);
            vm.Dispose();

            var vm2 = NewOps().OpenDatabase(DbFile, true, eDatatypes.None, true);
            var back = (Waypoint)vm2.GetMark(wp.Id, eDatatypes.Waypoint);
            Assert.Equal(("Hut", "open in summer", 47.4211, 10.9853, 2962d, "hut"), (back.Name, back.Info, back.Lat, back.Lon, back.Alt, back.Symbol));
            Assert.Equal(wp.Datetime.Ticks, back.Datetime.Ticks);
            Assert.True(back.Links.Single().IsJpg);
            Assert.True(back.MarkStyleEx.LabelStatsShow);
            Assert.Equal(wp.Id, vm2.FindFirstMark("Hut", eDatatypes.Waypoint, 0).Id);
            Assert.Equal(1, vm2.GetCategorieRecordsCount(eDatatypes.Waypoint, wp.IdCat));
            Assert.Null(vm2.GetMark(wp.Id, eDatatypes.Track));
        }

        [Fact]
        public async Task RouteIsWrittenWithItsStationsAndReadBack()
        {
            var vm = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            var routex = new RouteEx(new Route { Name = "Over the pass", IdCat = vm.GetOrCreateCategorieId(null, eDatatypes.Route) }, vm);
            routex.AddPoint(new Waypoint { Name = "Start", Lat = 47.0, Lon = 11.0 }, -1);
            routex.AddPoint(new Waypoint { Name = "Goal", Lat = 47.2, Lon = 11.2 }, -1);
            routex.InsertNewStation(new RouteWaypoint { Name = "Pass", Lat = 47.1, Lon = 11.1 }, 1, true);
            routex.InsertRouteWp(new RouteWaypoint { Lat = 47.05, Lon = 11.05, Flags = (int)EnumsConsts.RouteFlags.Shape }, 1, false);
            routex.Mark.Navitrack = new List<Trackpoint> { new Trackpoint { Lat = 47.0, Lon = 11.0 }, new Trackpoint { Lat = 47.2, Lon = 11.2, Alt = 900 } };
            await routex.Save(true);
            vm.Dispose();

            var vm2 = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            var back = new RouteEx((Route)vm2.GetMark(routex.Mark.Id, eDatatypes.Route), vm2);
            Assert.Equal(4, back.Mark.CountPoints);
            Assert.Equal(new[] { "Start", null, "Pass", "Goal" }, back.RWPs.Select(r => r.Name));
            Assert.Equal(new[] { 1, 2, 3, 4 }, back.RWPs.Select(r => r.Pos));
            Assert.Equal(new[] { "Start", "Pass", "Goal" }, back.JustStations().Select(r => r.Name));
            Assert.Equal(new[] { 11.0, 11.2 }, back.Mark.Navitrack.Select(p => p.Lon));
            Assert.Equal(900, back.Mark.Navitrack[1].Alt);

            back.RevertPoints();
            Assert.Equal("Goal", back.RWPs[0].Name);
            Assert.True(back.NeedRecalc);
            Assert.Null(back.Mark.Navitrack);
        }

        [Fact]
        public async Task TrackIsWrittenWithItsPointsAndReadBack()
        {
            var vm = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            var start = new DateTime(2023, 7, 1, 8, 0, 0, DateTimeKind.Utc);
            var trackex = new TrackEx(new Track { Name = "Morning", IdCat = vm.GetOrCreateCategorieId(null, eDatatypes.Track) }, vm);
            trackex.AddPoint(new Trackpoint { Lat = 47.0, Lon = 11.0, Datetime = start, HeartBeatsPerMinute = 90 }, -1);
            trackex.AddPoint(new Trackpoint { Lat = 47.001, Lon = 11.0, Datetime = start.AddMinutes(1), HeartBeatsPerMinute = 120 }, -1);
            trackex.AddPoint(new Trackpoint { Lat = 47.1, Lon = 11.1, Datetime = start.AddHours(1), Fp = true }, -1);
            Assert.False(trackex.AddPoint(new Waypoint(), -1));
            await trackex.Save(true);
            await trackex.Save(true);
            vm.Dispose();

            var vm2 = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            var back = new TrackEx((Track)vm2.GetMark(trackex.Mark.Id, eDatatypes.Track), vm2);
            Assert.Equal(3, back.Mark.CountPoints);
            Assert.Equal(start.Ticks, back.Mark.Datetime.Ticks);
            Assert.Equal(3, back.CountPoints());
            Assert.Equal(new[] { false, false, true }, back.Points.Select(p => p.Fp));
            Assert.Equal(new[] { 90, 120, 0 }, back.Points.Select(p => p.HeartBeatsPerMinute));
            Assert.Equal(3, vm2.GetConenction().GetCounts("Trackpoint"));
        }

        [Fact]
        public async Task UidLeadsBackToTheRecordAndItsParents()
        {
            var ops = NewOps();
            var vm = ops.OpenDatabase(DbFile, false, eDatatypes.None, true);
            var wpex = new WaypointEx(new Waypoint { Name = "Spring", IdCat = vm.GetOrCreateCategorieId("Water", eDatatypes.Waypoint) }, vm);
            await wpex.Save(false);

            string text = UID.Create(wpex).ToStringRelativePath(ops);
            Assert.StartsWith("qvm:", text);
            var uid = UID.Create(text, ops);
            Assert.True(wpex.IsSame(ops.CreateFromUid(uid, out _)));

            var table = ops.CreateFromUid(uid.Parent, out _);
            Assert.IsType<CatEx>(table);
            Assert.Equal("Water", table.Mark.Name);
            Assert.True(uid.IsChildOf(UID.Create(new FileEx(new FileItem { Source = vm.Path }, vm, ops))));
            Assert.Null(ops.CreateFromUid(new UID { Path = vm.Path, Datatype = eDatatypes.Waypoint, Id = 999 }, out string message));
            Assert.NotEmpty(message);
        }

        [Fact]
        public void TileCacheKeepsOneTileAPlaceAndAddsOnlyNewPois()
        {
            var cache = NewOps().GetTileCache(new MapItem { Name = "Topo map", Url = "https://tiles.example.org/{z}/{x}/{y}.png" });
            Assert.EndsWith(Path.Combine("Cache", "Topo_map.db"), cache.Path);

            cache.SaveMapTile(12, 2170, 1420, new byte[] { 1 });
            cache.SaveMapTile(12, 2170, 1420, new byte[] { 2, 3 });
            cache.SaveMapTile(12, 2171, 1420, new byte[] { 4 });
            Assert.Equal(2, cache.CountTiles);
            Assert.Equal(new byte[] { 2, 3 }, cache.GetMapTile(12, 2170, 1420).Tile);
            Assert.Null(cache.GetMapTile(13, 2170, 1420));

            Assert.Equal(2, cache.SavePoiMarks(new[] { new PoiMark { OriginalId = 1, TileKey = "a" }, new PoiMark { OriginalId = 2, TileKey = "a" } }));
            var again = new[] { new PoiMark { OriginalId = 2, TileKey = "b" }, new PoiMark { OriginalId = 3, TileKey = "b" } };
            Assert.Equal(1, cache.SavePoiMarks(again));
            Assert.Equal(0, again[0].Id);
            Assert.Equal(new long[] { 1, 2 }, cache.GetPoiMarks("a").Select(p => p.OriginalId));
            Assert.Equal(3, cache.CountPois);
        }

        [Fact]
        public void WiderChangesHoldTheChangesTheyStandFor()
        {
            Assert.True(WhatsChanging.Geometry.HasFlag(WhatsChanging.Points | WhatsChanging.Position));
            Assert.False(WhatsChanging.Geometry.HasFlag(WhatsChanging.Name));
            Assert.True(WhatsChanging.Mark.HasFlag(WhatsChanging.Attributes | WhatsChanging.Geometry));
            Assert.True(WhatsChanging.addedOrDeleted.HasFlag(WhatsChanging.Created) && WhatsChanging.addedOrDeleted.HasFlag(WhatsChanging.Deleted));
            Assert.Equal(WhatsChanging.Created, WhatsChanging.MarkCreated);
            Assert.Equal(WhatsChanging.Position | WhatsChanging.Hide, WhatsChanging.Location | WhatsChanging.Visibility);

            var all = Enum.GetValues<WhatsChanging>();
            Assert.All(all, w => Assert.True(WhatsChanging.Everything.HasFlag(w)));
            var single = new[] { WhatsChanging.Info, WhatsChanging.Deleted, WhatsChanging.SaveAsNew, WhatsChanging.SaveAsNewAndShowInMap, WhatsChanging.UnmarkDelete, WhatsChanging.Geometry };
            Assert.Equal(single.Length, single.Distinct().Count());
        }
    }
}
