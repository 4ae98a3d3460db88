using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BelviVo.Export;
using BelviVo.Import;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Xml;
using Xunit;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace BelviVo.Tests
{
    public class ImportExportTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "importexport" + Guid.NewGuid().ToString("N"));

        public ImportExportTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        static RouteEx Route(string name, params string[] points)
        {
            var route = new RouteEx(new Route { Name = name }, null);
            for (int i = 0; i < points.Length; i++)
                route.RWPs.Add(new RouteWaypoint { Name = points[i], Lat = 47 + i * 0.1, Lon = 11 + i * 0.1 });
            return route;
        }

        [Fact]
        public async Task GpxOfASelectionIsReadBackAsTheSameMarks()
        {
            var time = new DateTime(2024, 6, 1, 8, 0, 0, DateTimeKind.Utc);
            var hut = new WaypointEx(new Waypoint { Name = "Hut", Lat = 47.123456, Lon = 11.5, Alt = 1800.5, Info = "20 beds", Symbol = "hut", Datetime = time });
            var track = new TrackEx(new Track { Name = "Walk" }, null);
            for (int i = 0; i < 4; i++)
                track.Points.Add(new Trackpoint { Lat = 47 + i * 0.001, Lon = 11, Alt = 600 + i, Datetime = time.AddMinutes(i), Fp = i == 2 });
            var stream = new MemoryStream();

            // As the GPX exporters write a selection, with the Garmin exporter's symbol names.
            new GpxManager().Export(stream, new Selection(new List<IMarkEx> { track, Route("Ascent", "Car park", "Hut"), hut }), "test 1.0", true, s => s?.ToUpperInvariant());
            // As the importer reads a GPX file.
            var reader = new GpxManager();
            await reader.Read(new MemoryStream(stream.ToArray()));

            var wp = (Waypoint)Assert.IsType<WaypointEx>(reader.Marks[0]).Mark;
            Assert.Equal(("Hut", 47.123456, 11.5, 1800.5, "20 beds", "HUT", time), (wp.Name, wp.Lat, wp.Lon, wp.Alt, wp.Info, wp.Symbol, wp.Datetime));
            var route = Assert.IsType<RouteEx>(reader.Marks[1]);
            Assert.Equal(new[] { "Car park", "Hut" }, route.RWPs.Select(p => p.Name));
            var walk = Assert.IsType<TrackEx>(reader.Marks[2]);
            Assert.Equal("Walk", walk.Mark.Name);
            Assert.Equal(new[] { 2, 2 }, walk.Track.Select(s => s.Count));
            Assert.Equal(time.AddMinutes(3), walk.Track[1][1].Datetime);
            Assert.Equal(603, walk.Track[1][1].Alt);

            // GPX 1.0 files are read too.
            await reader.Read(new MemoryStream(Encoding.UTF8.GetBytes("<gpx xmlns=\"http://www.topografix.com/GPX/1/0\" version=\"1.0\"><wpt lat=\"46.5\" lon=\"-0.25\"><name>Old</name></wpt></gpx>")));
            Assert.Equal(-0.25, ((Waypoint)Assert.Single(reader.Marks).Mark).Lon);
        }

        [Fact]
        public async Task ExportersRefuseSelectionsTheirFormatCannotHold()
        {
            var parameter = new MarksExportParameter { Format = MarksExportFormat.TomTomItn, File = Path.Combine(_dir, "tour.itn") };
            var itn = Assert.IsType<TomTomItnExporter>(DbExportWorker.From(parameter, null));

            await Assert.ThrowsAsync<Exception>(() => itn.Export(new Selection(new List<IMarkEx> { Route("a", "x", "y"), Route("b", "x", "y") }), null));
            Assert.False(File.Exists(parameter.File));
            await itn.Export(new Selection(Route("Tour", "Start", "Ziel")), null);
            var reader = new TomTomManager();
            using (var file = File.OpenRead(parameter.File))
                await reader.ReadItn(file, parameter.File);
            Assert.Equal(new[] { "Start", "Ziel" }, ((RouteEx)Assert.Single(reader.Marks)).RWPs.Select(p => p.Name));

            parameter.Format = MarksExportFormat.TomTomGPX;
            var gpx = Assert.IsType<TomTomGpxEporter>(DbExportWorker.From(parameter, null));
            await Assert.ThrowsAsync<Exception>(() => gpx.Export(new Selection(new WaypointEx(new Waypoint { Name = "w" })), null));
            Assert.Null(DbExportWorker.From(new object(), null));
        }

        [Fact]
        public void ABareExportFileNameIsPlacedInTheExportFolder()
        {
            QvxApp.Settings ??= new Settings.Settings();
            QvxApp.ExportRoot = _dir;
            var choice = BelviVo.UI.Xplorer.Dialogs.FileDialogChoices.TryLoadFileDialogChoices(BelviVo.UI.Xplorer.Dialogs.FileDialogPurpose.ExportGpx, "walk.gpx");
            Assert.Equal(Path.Combine(_dir, "walk.gpx"), choice.Filename);
        }

        [Fact]
        public async Task EachFormatOfTheDialogsReachesAnExporter()
        {
            // The start edition, as QvxApp's constructor sets it (the Eto application cannot start here).
            typeof(QvxApp).GetField("_actualVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new Wj.gjz());
            var selection = new Selection(new List<IMarkEx> { new WaypointEx(new Waypoint { Name = "w", Lat = 46.5, Lon = 10.5 }), Route("Tour", "Start", "Ziel") });
            var parameter = new MarksExportParameter { Format = MarksExportFormat.Gpx, File = Path.Combine(_dir, "out.gpx") };
            await Assert.IsType<GpxExporter>(DbExportWorker.From(parameter, null)).Export(selection, null);
            var gpx = System.Xml.Linq.XDocument.Load(parameter.File).Root;
            Assert.EndsWith(Wj.SJ0.Q903(8966) + typeof(QvxApp).Assembly.GetName().Version, (string)gpx.Attribute("creator"));
            Assert.Equal("1.2.3.4", LanraVia.HelperX.GetVersion("BelviVo, Version=1.2.3.4, Culture=neutral, PublicKeyToken=null"));
            Assert.Equal(new[] { "wpt", "rte" }, gpx.Elements().Select(e => e.Name.LocalName).Where(n => n != "metadata"));

            parameter.Format = MarksExportFormat.Kmz;
            parameter.File = Path.Combine(_dir, "out.kmz");
            await Assert.IsType<KMLExporter>(DbExportWorker.From(parameter, null)).Export(selection, null);
            using (var zip = System.IO.Compression.ZipFile.OpenRead(parameter.File))
            using (var kml = Assert.Single(zip.Entries).Open())
                Assert.Equal(2, System.Xml.Linq.XDocument.Load(kml).Descendants(KmlManager.Kml + "Placemark").Count());

            foreach (var format in new[] { MarksExportFormat.Kml, MarksExportFormat.Csv, MarksExportFormat.Print })
                Assert.IsType(format == MarksExportFormat.Kml ? typeof(KMLExporter) : typeof(CSVExporter), DbExportWorker.From(new MarksExportParameter { Format = format }, null));
            foreach (var format in new[] { MarksExportFormat.Txt, MarksExportFormat.Html, MarksExportFormat.GeoJson, MarksExportFormat.Xlsx, MarksExportFormat.TomTomOv2 })
            {
                parameter = new MarksExportParameter { Format = format, File = Path.Combine(_dir, "out." + format) };
                await Assert.ThrowsAsync<NotSupportedException>(() => DbExportWorker.From(parameter, null).Export(selection, null));
                Assert.False(File.Exists(parameter.File));
            }
        }

        [Fact]
        public async Task MapFilesAreImportedAsMaps()
        {
            string db = MapSourceTests.MakeOruxMap(_dir);
            var importer = new ImportManager((text, status, percent) => true);

            Assert.True(await importer.Import(db, eDatatypes.Map, null, "Maps"));
            var map = Assert.IsType<MapEx>(Assert.Single(importer.ImportedMarks));
            Assert.Equal(("Alps 13", "Alps.db", "Maps", db), (map.Mark.Name, map.Mark.Source, map.Name2, ((MapItem)map.Mark).Url));
            Assert.False(importer.HasError);

            string notes = Path.Combine(_dir, "notes.txt");
            File.WriteAllText(notes, "no map");
            Assert.False(await importer.Import(notes, eDatatypes.Map));
            Assert.Contains("Unknown map type '.txt'", importer.Error);
        }
    }
}
