using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Navi;
using SQLite;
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
            // The folder scan of a connection and the file types know the program's databases.
            var found = new LanraVia.Files.LocalFileOperations(_home).GetFiles("Db", Consts.QvdExension);
            Assert.True(LanraVia.Files.Filetypes.MatchContent(Assert.Single(found).LocalPathFile, LanraVia.Files.Subtype.qvd));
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
        public async Task UnfilteredListOfATableHoldsItsRecords()
        {
            var vm = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            foreach (var (name, table) in new[] { ("A", "Huts"), ("B", "Huts"), ("C", "Peaks") })
                await new WaypointEx(new Waypoint { Name = name, IdCat = vm.GetOrCreateCategorieId(table, eDatatypes.Waypoint) }, vm).Save(false);

            var list = new BelviVo.UI.Xplorer.QueryCursor(null, CancellationToken.None);
            // A filtered list that matched nothing before does not shrink the pages of the next.
            list.SetQuery<Waypoint>(vm.GetConenction(), "Waypoint", vm.GetOrCreateCategorieId("Huts", eDatatypes.Waypoint), "Name = 'Z'", "");
            Assert.Empty(list);
            list.SetQuery<Waypoint>(vm.GetConenction(), "Waypoint", vm.GetOrCreateCategorieId("Huts", eDatatypes.Waypoint), "", "");
            Assert.Equal(2, list.Count);
            Assert.Equal(new[] { "A", "B" }, list.Cast<BelviVo.UI.Xplorer.ListPresenterGridItem>().Select(i => i.Mark.Name));
            vm.Dispose();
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
            routex.Profile = new LanraVia.Navi.Profiles.Profile((int)LanraVia.Navi.Profiles.OptionFlags.Car, null, new LanraVia.Navi.Profiles.Truck { Height = 4 });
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
            Assert.Equal(routex.Profile, back.Profile);
            Assert.Equal(4, back.Profile.Truck.Height);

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
        public async Task DrawingIsWrittenWithItsEntitiesAndReadBack()
        {
            var vm = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            var drawing = new DrawingEx(new Drawing { Name = "Fence", IdCat = vm.GetOrCreateCategorieId(null, eDatatypes.Drawing) }, vm) { NewEntityType = DrawingEntityType.Polyline };
            drawing.AddPoint(new Waypoint { Lat = 47.0, Lon = 11.0 }, -1);
            drawing.AddPoint(new Waypoint { Lat = 47.1, Lon = 11.1 }, -1);
            await drawing.Save(true);

            var back = new DrawingEx((Drawing)vm.GetMark(drawing.Mark.Id, eDatatypes.Drawing), vm);
            Assert.Equal(new[] { 11.0, 11.1 }, back.DREs.Single().Points.Select(p => p.Lon));
        }

        [Fact]
        public async Task RouteSavedAsTrackAndTheCutOffPartAreWritten()
        {
            var vm = NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true);
            var routex = new RouteEx(new Route { Name = "Loop" }, null);
            for (int i = 0; i < 3; i++)
                routex.AddPoint(new Waypoint { Lat = 47.0, Lon = 11.0 + i / 10.0 }, -1);
            var trackex = (TrackEx)(await TrackProzessor.ToTrack(new Selection(routex), int.MaxValue)).Single();
            trackex.Viewmodel = vm;
            trackex.Mark.IdCat = vm.GetOrCreateCategorieId(null, eDatatypes.Track);
            await trackex.Save(true);
            Assert.Equal(3, new TrackEx((Track)vm.GetMark(trackex.Mark.Id, eDatatypes.Track), vm).CountPoints());

            var rest = TrackProzessor.Cut(trackex, trackex.Points[1]);
            await rest.Save(true);
            var back = (Track)vm.GetMark(rest.Mark.Id, eDatatypes.Track);
            Assert.Equal((trackex.Mark.IdCat, 2), (back.IdCat, new TrackEx(back, vm).CountPoints()));
            // The cut track is saved as the map's cut saves it (CommandManager.SaveTrack(x, false, true)).
            await trackex.Save(false);
            back = (Track)vm.GetMark(trackex.Mark.Id, eDatatypes.Track);
            Assert.Equal((2, 2), (back.CountPoints, new TrackEx(back, vm).CountPoints()));
        }

        [Fact]
        public async Task DatabaseAndPackageFilesAreImportedIntoAFolder()
        {
            NewOps().OpenDatabase(DbFile, false, eDatatypes.None, true).Dispose();
            string package = Path.Combine(_home, "Alps.qvxpkg");
            File.WriteAllText(package, "");
            typeof(QvxApp).GetProperty(nameof(QvxApp.DatabaseFactory)).SetValue(null, NewOps());
            string dest = Directory.CreateDirectory(Path.Combine(_home, "Imported")).FullName;

            Assert.Equal(2, await new BelviVo.Import.ImportManager((m, s, p) => true).Import(new List<string> { DbFile, package }, dest));
            Assert.True(File.Exists(Path.Combine(dest, "Mine" + FileExtensions.Wj)) && File.Exists(Path.Combine(dest, "Alps.qvxpkg")));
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
        public void GpsMarkerGoesIntoTheTableOfLocations()
        {
            DefaultTables.Init(null, NewOps(), null);
            try
            {
                var table = DefaultDbs.GetTable(DefaultDbs.TableType.MyLocations);
                var marker = new Waypoint(null, table.Name, "here", new Coordinate(47.26, 11.39), table.Id, true);
                table.AddNewMark(marker);
                table.SaveChanges();

                Assert.NotEqual(0, marker.Id);
                var location = Assert.Single(Map.Current.Locations);
                Assert.True(location.IsGps);
                Assert.Equal(47.26, location.Location.Latitude, 6);
                Assert.False(new Waypoint { Name = table.Name, Source = "file.gpx" }.IsGps);
            }
            finally
            {
                DefaultTables.Init(null, null, null);
            }
        }

        [Fact]
        public async Task ProjectWindowsGiveBackViewCursorAndMarks()
        {
            var ops = NewOps();
            var vm = ops.OpenDatabase(DbFile, false, eDatatypes.None, true);
            var map = new MapEx(new MapItem { Name = "Topo", Url = "https://tiles.example.org/{z}/{x}/{y}.png", IdCat = vm.GetOrCreateCategorieId(null, eDatatypes.Map) }, vm);
            var hut = new WaypointEx(new Waypoint { Name = "Hut", IdCat = vm.GetOrCreateCategorieId(null, eDatatypes.Waypoint) }, vm);
            await map.Save(false);
            await hut.Save(false);
            string Rel(IMarkEx m) => UID.Create(m).ToStringRelativePath(ops);
            var items = new List<ProjectItem>
            {
                new ProjectItem { MapwindowIndex = 1, RelativeUid = Rel(hut), Visible = false, Pos = 1 },
                new ProjectItem { MapwindowIndex = 1, RelativeUid = Rel(map), Visible = true, Coordinate = new Coordinate(47, 11), Worldmode = Worldmodes.Globe },
                new ProjectItem { MapwindowIndex = 1, Cursor = new Coordinate(47.5, 11.5) },
                new ProjectItem { MapwindowIndex = 0, RelativeUid = Rel(hut), Visible = true },
                new ProjectItem { MapwindowIndex = 0, RelativeUid = UID.Create(hut).ToString().Replace("|" + hut.Mark.Id + "|", "|999|"), Name = "lost", Visible = true },
            };
            var project = new ProjectEx(new Project { Name = "Trip" }, null, items, ops);

            Assert.Equal(new[] { 0, 1 }, project.GetMapwindows());
            var main = project.GetMainMap(1);
            Assert.Equal(Worldmodes.Globe, main.Worldmode);
            Assert.Equal("Topo", project.GetOriginalItem(main).Mark.Name);
            Assert.Equal(47.5, project.GetCursor(1).Cursor.Latitude);
            Assert.Null(project.GetCursor(0));

            var marks = project.GetMarks(1);
            Assert.True(Assert.Single(marks).Hidden);
            Assert.Null(project.LoadError);
            Assert.Single(project.GetMarks(0));
            Assert.NotNull(project.LoadError);
        }

        private class MbTile
        {
            public int zoom_level { get; set; }
            public int tile_column { get; set; }
            public int tile_row { get; set; }
            public byte[] tile_data { get; set; }
        }

        [Fact]
        public async Task TileManagersFindTilesInCacheServerFolderAndMbtiles()
        {
            var listener = Loopback.Listen(out string url);
            var server = Task.Run(async () =>
            {
                var ctx = await listener.GetContextAsync();
                byte[] answer = System.Text.Encoding.ASCII.GetBytes(ctx.Request.Url.AbsolutePath);
                await ctx.Response.OutputStream.WriteAsync(answer, 0, answer.Length);
                ctx.Response.Close();
            });
            var online = new MapItem { Name = "Web", Url = url + "{z}/{x}/{y}.png" };
            var cache = NewOps().GetTileCache(online);
            var web = new WebTileManager(online, cache, null, false);
            Assert.Equal("/3/4/5.png", System.Text.Encoding.ASCII.GetString(await web.GetTile(4, 5, 3, CancellationToken.None)));
            await server;
            listener.Close();
            Assert.Equal("/3/4/5.png", System.Text.Encoding.ASCII.GetString(await web.GetTile(4, 5, 3, CancellationToken.None)));
            Assert.Null(await web.GetTile(4, 6, 3, CancellationToken.None));

            string folder = Path.Combine(_home, "Tiles");
            Directory.CreateDirectory(Path.Combine(folder, "2", "1"));
            Directory.CreateDirectory(Path.Combine(folder, "4"));
            File.WriteAllBytes(Path.Combine(folder, "2", "1", "0.png"), new byte[] { 7 });
            var local = new LocalWebTileManager(null).Import(folder, true);
            Assert.Equal((2, 4, "Tiles"), (local.MinZoomLevel, local.MaxZoomLevel, local.Name));
            Assert.Equal(new byte[] { 7 }, await new LocalWebTileManager(local).GetTile(1, 3, 2, CancellationToken.None));
            Assert.Null(await new LocalWebTileManager(local).GetTile(1, 0, 2, CancellationToken.None));

            string mbtiles = Path.Combine(_home, "map.mbtiles");
            using (var conn = new SQLiteConnectionEx(mbtiles, false, true))
            {
                conn.Execute("CREATE TABLE tiles (zoom_level INTEGER, tile_column INTEGER, tile_row INTEGER, tile_data BLOB)");
                conn.Execute("INSERT INTO tiles VALUES (?, ?, ?, ?)", 2, 1, 0, new byte[] { 9 });
                Assert.Equal(new byte[] { 9 }, await new MapBoxTileManager(conn, null).GetTile(1, 3, 2, CancellationToken.None));
                Assert.Null(await new MapBoxTileManager(conn, null).GetTile(1, 0, 2, CancellationToken.None));
            }
        }

        [Fact]
        public void WorldFileAndPrjFilePlaceAMap()
        {
            Directory.CreateDirectory(_home);
            string image = Path.Combine(_home, "sheet.png");
            Assert.Equal(Path.Combine(_home, "sheet.pgw"), Worldfile.ComputeFilename(image));
            File.WriteAllText(Worldfile.ComputeFilename(image), new Worldfile(500000.5, 5200000.5) { A = 2, E = -2 }.GetContentToWrite());
            File.WriteAllText(Path.ChangeExtension(image, ".prj"), "PROJCS[\"UTM 32N\",GEOGCS[\"WGS 84\",AUTHORITY[\"EPSG\",\"4326\"]],UNIT[\"metre\",1],AUTHORITY[\"EPSG\",\"32632\"]]");
            var map = new MapItem { Url = image, Calibration = new LanraVia.Maps.Projection.CalibrationInfo { PixelWidth = 100, PixelHeight = 50 } };

            PrjReader.ApplyProjFromPrjFile(map);
            Worldfile.ApplyCalPointsFromWorldfile(map);

            var cal = map.Calibration;
            Assert.Equal("EPSG:32632", cal.ProjParams);
            Assert.False(cal.CalPointsAreLatLon);
            var corner = cal.CalibrationPoints.Single(p => p.MapPoint.X == 100 && p.MapPoint.Y == 50);
            Assert.Equal(500000.5 + 2 * 99.5, corner.GeoPoint.X.Value, 6);
            Assert.Equal(5200000.5 - 2 * 49.5, corner.GeoPoint.Y.Value, 6);
        }

        [Fact]
        public void GuidanceTellsTheNextTurnAndALostRoute()
        {
            var way = new Segment();
            for (int i = 0; i <= 10; i++)
                way.Add(new Trackpoint { Lat = 47 + i * 0.001, Lon = 11 });
            var turn = new RouteWaypoint { Lat = 47.006, Lon = 11, Name = "left", ManeuverType = eManeuver.DirTurn1L };
            var status = new NaviStatus();
            var guide = new DirectionsOnroad(way, new List<RouteWaypoint> { turn }, status);

            guide.NewLocation(new Coordinate(47.002, 11.00001));
            Assert.False(status.LostRoute);
            Assert.Equal(eManeuver.DirTurn1L, status.Symbol);
            Assert.Equal("left", status.NextDirectionText);
            Assert.InRange(status.NextDistMeter, 430, 460);

            guide.NewLocation(new Coordinate(47.008, 11));
            Assert.Equal(eManeuver.ArriveNoOptions, status.Symbol);
            guide.NewLocation(new Coordinate(47.005, 11.01));
            Assert.True(status.LostRoute);
            Assert.InRange(status.LostBackCourse, 269, 270);
        }

        [Fact]
        public void DeletingAFolderClosesOnlyTheDatabasesInIt()
        {
            var ops = new LocalDbOperations(_home, Path.Combine(_home, "Db"), Path.Combine(_home, "Cache"), new LanraVia.Files.LocalFileOperations(_home), null);
            string maps = Path.Combine(_home, "maps");
            var inside = ops.OpenDatabase(Path.Combine(maps, "a" + FileExtensions.Wj), false, eDatatypes.None, true);
            var sibling = ops.OpenDatabase(Path.Combine(_home, "maps2", "b" + FileExtensions.Wj), false, eDatatypes.None, true);

            ops.DeleteDbs(new Selection(new FolderEx(new FolderItem { Source = maps }, ops)));

            Assert.False(Directory.Exists(maps));
            Assert.True(inside.IsDisposed);
            Assert.Same(sibling, Assert.Single(ops.AllDbs));
        }
    }
}
