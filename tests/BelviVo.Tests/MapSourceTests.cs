using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BelviVo.Settings;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Tiles;
using OpenTK;
using SQLite;
using SylaNor.Maps;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Source;
using SylaNor.Maps.Source.Sqlite;
using SylaNor.Maps.World;
using Xunit;

namespace BelviVo.Tests
{
    [Collection("Db")]
    public class MapSourceTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mapsource" + Guid.NewGuid().ToString("N"));

        public MapSourceTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The map window a map source is made for: it tells the map cursor and the visible area;
        /// every other call gives the default.
        /// </summary>
        public class MapView : DispatchProxy
        {
            public Coordinate Cursor;
            public LocationArea Detail;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "get_GeoCursor": return Cursor;
                    case "get_CurrentMapDetail": return Detail;
                    case "get_ReportProgress": return (ReportProgressDelegate)((text, status, percent) => true);
                }
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        /// <summary>
        /// An OruxMaps map of 3072 x 2048 pixels over 47..47.5 N, 11..11.75 E: the SQLite file of
        /// tiles (levels 12 and 13) and its calibration file beside it.
        /// </summary>
        internal static string MakeOruxMap(string dir)
        {
            string db = Path.Combine(dir, "Alps.db");
            using (var conn = new SQLiteConnectionEx(db, false, true))
            {
                conn.Execute("CREATE TABLE android_metadata (locale TEXT)");
                conn.Execute("CREATE TABLE tiles (x INTEGER, y INTEGER, z INTEGER, image BLOB)");
                conn.Execute("INSERT INTO tiles VALUES (?, ?, ?, ?)", 0, 0, 12, new byte[] { 1 });
                conn.Execute("INSERT INTO tiles VALUES (?, ?, ?, ?)", 5, 3, 13, new byte[] { 1 });
            }
            File.WriteAllText(Path.Combine(dir, "Alps.otrk2.xml"), @"<OruxTracker xmlns=""http://oruxtracker.com/app/res/calibration"" versionCode=""3.0"">
  <MapCalibration layers=""true"" layerLevel=""0""><MapName>Alps</MapName>
    <OruxTracker versionCode=""2.1""><MapCalibration layers=""false"" layerLevel=""13""><MapName>Alps 13</MapName>
      <MapDimensions height=""2048"" width=""3072"" />
      <MapBounds minLat=""47.0"" maxLat=""47.5"" minLon=""11.0"" maxLon=""11.75"" />
    </MapCalibration></OruxTracker>
  </MapCalibration>
</OruxTracker>");
            return db;
        }

        static IMapControlQvx1 NewView(Coordinate cursor = null)
        {
            var view = DispatchProxy.Create<IMapControlQvx1, MapView>();
            ((MapView)(object)view).Cursor = cursor;
            return view;
        }

        [Fact]
        public void OruxMapIsReadAndPlacedByItsCalibration()
        {
            string db = MakeOruxMap(_dir);
            var map = MapSourceFactory.FromFile(db, (text, status, percent) => true);

            Assert.Equal(("Alps 13", 12, 13, 10), (map.Name, map.MinZoomLevel, map.MaxZoomLevel, map.Layer));
            Assert.Equal((47.5, 47.0, 11.0, 11.75), (map.AreaNorth, map.AreaSouth, map.AreaWest, map.AreaEast));

            var reader = Assert.IsType<OruxmapsTileReader>(MapSourceFactory.CreateMapSource(new MapEx(map, null), NewView()));
            // 0.75 degrees fit a tile of level 8; the stored tiles go down to level 13.
            Assert.Equal((8, 13), (reader.MinLevel, reader.MaxLevel));

            // Rows follow the Mercator projection: the middle latitude lies below the middle row.
            double Y(double lat) => Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360));
            reader.CoordinateToPixel(new Coordinate(47.25, 11.375), out float px, out float py);
            Assert.Equal(1536, px, 2);
            Assert.Equal((Y(47.5) - Y(47.25)) / (Y(47.5) - Y(47)) * 2048, py, 1);
            var back = reader.PixelToCoordinate(new Coordinate(2048 - py, px));
            Assert.Equal((47.25, 11.375), (Math.Round(back.Latitude, 5), Math.Round(back.Longitude, 5)));
            reader.Dispose();

            // Without its calibration file the database is not taken as a map.
            File.Delete(Path.Combine(_dir, "Alps.otrk2.xml"));
            Assert.StartsWith("Unknown map type", Assert.Throws<Exception>(() => MapSourceFactory.FromFile(db, (text, status, percent) => true)).Message);
        }

        [Fact]
        public void MapUnderTheHomeFolderFindsItsFileCalibrationAndLegend()
        {
            Rootfolder.Root = _dir;
            string db = MakeOruxMap(_dir);
            var map = MapSourceFactory.FromFile(db, (text, status, percent) => true);
            Assert.Equal("qvm:Alps.db", map.Url);
            File.WriteAllText(Path.Combine(_dir, "Alps.cal"), "");
            Assert.True(map.ExistingCalibrationFile(out string cal));
            Assert.Equal(Path.Combine(_dir, "Alps.cal"), cal);

            // Without a legend the hint tells the folder where it is looked for.
            var mapex = new MapEx(map, null);
            Assert.Equal("", mapex.GetLegend(out string folder, out _));
            Assert.Equal(_dir, folder);
            string legend = Path.Combine(_dir, "Alps_legend.png");
            File.WriteAllBytes(legend, new byte[1]);
            Assert.Equal(legend, mapex.GetLegend(out _, out bool web));
            Assert.False(web);

            Assert.True(MapSourceFactory.Activate(map, out string error));
            Assert.Equal(db, map.Url);
            Rootfolder.Root = null;
        }

        [Fact]
        public void TiffMapKeepsThePixelSizeReadIntoItsCalibration()
        {
            string file = Path.Combine(_dir, "Sheet.tif");
            using (var tiff = BitMiracle.LibTiff.Classic.Tiff.Open(file, "w"))
            {
                tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, 8);
                tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, 4);
                tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 8);
                tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISBLACK);
                for (int row = 0; row < 4; row++)
                    tiff.WriteScanline(new byte[8], row);
            }
            var map = MapSourceFactory.FromFile(file, (text, status, percent) => true);

            Assert.Equal((8, 4), (map.Calibration.PixelWidth, map.Calibration.PixelHeight));
            Assert.Equal((4.0, 8.0), (map.AreaNorth, map.AreaEast));
            // The stored data holds what was set on the calibration object.
            Assert.Equal(8, new MapItem { CalibrationData = map.CalibrationData }.Calibration.PixelWidth);
        }

        [Fact]
        public void ElevationTileIsImportedAsAMapOfItsDegree()
        {
            string file = Path.Combine(_dir, "N47E011.hgt");
            File.WriteAllBytes(file, new byte[] { 0, 1, 0, 2, 0, 3, 0, 4 });
            var map = MapSourceFactory.FromFile(file, (text, status, percent) => true);

            Assert.Equal(("N47E011", file, 10), (map.Name, map.Url, map.Layer));
            Assert.Equal((48.0, 47.0, 11.0, 12.0), (map.AreaNorth, map.AreaSouth, map.AreaWest, map.AreaEast));
            Assert.NotNull(map.Vecmapsettings);
        }

        [Fact]
        public void VectorMapOpensOverTheAreaOfItsMap()
        {
            string file = Path.Combine(_dir, "Tirol.poi");
            using (var conn = new SQLiteConnectionEx(file, false, true))
            {
                conn.Execute("CREATE TABLE metadata (name TEXT, value TEXT)");
                conn.Execute("INSERT INTO metadata VALUES ('type', 'geoinfo')");
            }
            DefaultTables.Init(null, new LocalDbOperations(_dir, _dir, _dir, null, null), null);
            var map = new MapItem { Name = "Tirol", Url = file, AreaNorth = 48, AreaWest = 11, AreaSouth = 47, AreaEast = 12 };
            var source = Assert.IsType<MapsforgePoisVectorMapSource>(MapSourceFactory.CreateMapSource(new MapEx(map, null), NewView()));
            Assert.Equal((48.0, 11.0, 47.0, 12.0), (source.Boundingbox.North, source.Boundingbox.West, source.Boundingbox.South, source.Boundingbox.East));
            source.Dispose();
            DefaultTables.Init(null, null, null);
        }

        [Fact]
        public async Task WebMapTilesOfARegionAreListedAndLoaded()
        {
            var requested = new ConcurrentBag<string>();
            var listener = Loopback.Listen(out string url);
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var ctx = await listener.GetContextAsync();
                    requested.Add(ctx.Request.Url.AbsolutePath);
                    ctx.Response.OutputStream.WriteByte(1);
                    ctx.Response.Close();
                }
            });
            try
            {
                var map = new MapItem { Name = "Web", Url = url + "{z}/{x}/{y}.png", MaxZoomLevel = 18, CacheModeOptionPicker = 2 };
                var view = NewView(new Coordinate(48.1372, 11.5756));
                var mapex = new MapEx(map, null);
                var source = Assert.IsType<WebTileReader>(MapSourceFactory.CreateMapSource(mapex, view));
                // The map's cache page finds the layer of the map in the window as its cache layer.
                var cache = Assert.IsAssignableFrom<ICacheLayer>(new Layers { source }.GetContainingMapLayer(mapex));

                // 2 km around the cursor, which lies near a row edge: two tiles at levels 10 to 12,
                // six at level 13.
                var around = cache.GetTiles(10, 13, 2, 0, null, out bool limit, 100);
                Assert.False(limit);
                for (int z = 10; z <= 13; z++)
                {
                    var under = WebTiles.FromLatLngToTile(48.1372, 11.5756, z);
                    Assert.Contains(around, t => (t.Z, t.X, t.Y) == (z, under.X, under.Y));
                }
                Assert.Equal(new[] { 2, 2, 2, 6 }, around.GroupBy(t => t.Z).Select(g => g.Count()));

                // The visible area gives the tiles the tile maths lists for it, up to the limit.
                var detail = new LocationArea(48.2, 11.4, 48.0, 11.8);
                ((MapView)(object)view).Detail = detail;
                var visible = cache.GetTiles(12, 12, 0, 1, null, out limit, 1000);
                Assert.Equal(WebTiles.TileListArea(detail, 12, 0, 1000).Select(t => (t.X, t.Y)).OrderBy(t => t), visible.Select(t => (t.X, t.Y)).OrderBy(t => t));
                Assert.Equal(3, cache.GetTiles(12, 12, 0, 1, null, out limit, 3).Count);
                Assert.True(limit);

                var percents = new List<int>();
                await cache.Fill(around, (text, status, percent) => { percents.Add(percent); return true; });
                Assert.Equal(around.Select(t => $"/{t.Z}/{t.X}/{t.Y}.png").OrderBy(p => p), requested.OrderBy(p => p));
                Assert.Equal(100, percents.Last());
                source.Dispose();
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public async Task MapDashboardIsHandedOutAsACopyAndItsPanelsTakeTheirData()
        {
            var settings = new MapSettings();
            var dash = MapWindowDashboard.GetMapWindowDashboard(settings);

            Assert.NotNull(settings.MapDashbord);
            Assert.NotSame(settings.MapDashbord, dash);
            Assert.Equal((true, false), (dash.ShowScale, dash.ShowCamera));
            dash.FontSize = 20;
            Assert.Equal(12, settings.MapDashbord.FontSize);

            // The scale panel sits in the bottom right corner and grows with its text; 0 clears it.
            var scale = dash.Panels.OfType<MapScalePanel>().Single();
            dash.Size = new Vector3(800, 600, 0);
            dash.SetData(DashElement.Scale, 25000);
            using (scale.CreateBitmap())
                Assert.True(scale.Width > 40);
            var box = scale.ScreenRect(800, 600);
            Assert.Equal((800 - scale.Width, 600 - scale.Height), (box.X, box.Y));
            var hits = new List<object>();
            // The map control gives the mouse y counted up from the bottom of the view.
            Assert.True(dash.HitTest(new Vector3(box.X + 1, 600 - box.Y - 1, 0), null, ref hits));
            Assert.Same(scale, hits.Single());

            // A popup handler is only installed; what is replayed stays the last data shown.
            int width = scale.Width;
            dash.SetData(DashElement.Scale, (DashPopupDelegate)(p => { }));
            Assert.NotNull(scale.PopupFunc);
            await scale.SetData(0);
            using (scale.CreateBitmap())
                Assert.Equal(10, scale.Width);
            dash.UpdateData(DashElement.Scale);
            using (scale.CreateBitmap())
                Assert.Equal(width, scale.Width);

            dash.Hidden = true;
            Assert.False(dash.HitTest(new Vector3(box.X + 1, 600 - box.Y - 1, 0), null, ref hits));
        }

        [Fact]
        public void CursorAndGpsPanelsShowTheDataOfTheirElement()
        {
            var dash = MapWindowDashboard.GetMapWindowDashboard(new MapSettings());
            var cursor = dash.Panels.OfType<CursorInfoPanel>().Single();
            dash.SetData(DashElement.Cursor, new Coordinate(47.26, 11.39), null, 12, null, null);
            using (cursor.CreateBitmap())
                Assert.True(cursor.Width > 40);

            var gps = new GpsCurrentPanel();
            var trip = new GpsTripPanel { Hidden = true };
            var navi = new MapWindowDashboard { Panels = new List<IDashPanel> { new NaviInstructionsPanel(), gps, trip } };
            navi.SetData(DashElement.NaviCurrent, new Coordinate(47.26, 11.39) { Speed = 10 });
            using (gps.CreateBitmap())
                Assert.True(gps.Width > 40);
            Assert.False(navi.ShowGpsTripPanel);
            navi.ShowGpsTripPanel = true;
            Assert.False(trip.Hidden);
        }
    }
}
