using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using LanraVia.Db;
using LanraVia.Xml;
using Xunit;

namespace BelviVo.Tests
{
    public class XmlTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "xmltests" + Guid.NewGuid().ToString("N"));

        public XmlTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task FitRecordsBecomeATrack()
        {
            var data = new List<byte> { 0x40, 0, 0, 20, 0, 4, 253, 4, 0x86, 0, 4, 0x85, 1, 4, 0x85, 2, 2, 0x84 };
            void Record(uint time, double lat, double lon, double alt)
            {
                data.Add(0);
                data.AddRange(BitConverter.GetBytes(time));
                data.AddRange(BitConverter.GetBytes((int)(lat / 180 * 2147483648.0)));
                data.AddRange(BitConverter.GetBytes((int)(lon / 180 * 2147483648.0)));
                data.AddRange(BitConverter.GetBytes((ushort)((alt + 500) * 5)));
            }
            Record(1000000000, 47.25, 11.4, 574);
            Record(1000000010, 47.2501, 11.4002, 575.2);
            var file = new List<byte> { 12, 0x10, 0, 0 };
            file.AddRange(BitConverter.GetBytes((uint)data.Count));
            file.AddRange(Encoding.ASCII.GetBytes(".FIT"));
            file.AddRange(data);
            file.AddRange(new byte[] { 0, 0 });
            string path = Path.Combine(_dir, "Morning run.fit");
            File.WriteAllBytes(path, file.ToArray());

            var fit = new FitManager();
            await fit.ReadFit(path);

            var track = Assert.IsType<TrackEx>(Assert.Single(fit.Marks));
            Assert.Equal("Morning run", track.Mark.Name);
            Assert.Equal(2, track.Points.Count);
            Assert.Equal(47.2501, track.Points[1].Lat, 5);
            Assert.Equal(575.2, track.Points[1].Alt, 5);
            Assert.Equal(new DateTime(2021, 9, 8, 1, 46, 50, DateTimeKind.Utc), track.Points[1].Datetime);
        }

        [Fact]
        public void TcxActivityLapsAndCoursePointsAreRead()
        {
            string tcx = @"<TrainingCenterDatabase xmlns=""http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2"">
<Activities><Activity Sport=""Biking""><Id>2023-05-01T08:00:00Z</Id>
<Lap><Track><Trackpoint><Time>2023-05-01T08:00:00Z</Time><Position><LatitudeDegrees>47.1</LatitudeDegrees><LongitudeDegrees>11.1</LongitudeDegrees></Position><AltitudeMeters>600</AltitudeMeters><HeartRateBpm><Value>120</Value></HeartRateBpm><Cadence>80</Cadence></Trackpoint>
<Trackpoint><Time>2023-05-01T08:00:05Z</Time></Trackpoint></Track></Lap>
<Lap><Track><Trackpoint><Time>2023-05-01T08:10:00Z</Time><Position><LatitudeDegrees>47.2</LatitudeDegrees><LongitudeDegrees>11.2</LongitudeDegrees></Position></Trackpoint></Track></Lap>
</Activity></Activities>
<Courses><Course><Name>Pass</Name><Track><Trackpoint><Position><LatitudeDegrees>46.9</LatitudeDegrees><LongitudeDegrees>11.3</LongitudeDegrees></Position></Trackpoint></Track>
<CoursePoint><Name>Top</Name><Position><LatitudeDegrees>46.95</LatitudeDegrees><LongitudeDegrees>11.35</LongitudeDegrees></Position></CoursePoint></Course></Courses>
</TrainingCenterDatabase>";
            var marks = new TcxManager(new MemoryStream(Encoding.UTF8.GetBytes(tcx))).Marks;

            var ride = (TrackEx)marks[0];
            Assert.Equal(2, ride.Track.Count);
            Assert.Equal((120, 80), (ride.Points[0].HeartBeatsPerMinute, ride.Points[0].StepsPerMinute));
            Assert.Equal(47.2, ride.Track[1][0].Lat);
            Assert.Equal("Pass", ((TrackEx)marks[1]).Mark.Name);
            Assert.Equal("Top", ((WaypointEx)marks[2]).Mark.Name);
        }

        [Fact]
        public async Task KmlHasAPlacemarkForEachMarkAndIsImportedBack()
        {
            var track = new TrackEx(new Track { Name = "t" }, null);
            track.Points.Add(new Trackpoint { Lat = 47, Lon = 11 });
            track.Points.Add(new Trackpoint { Lat = 47.1, Lon = 11.1, Alt = 5 });
            var sel = new Selection(new WaypointEx(new Waypoint { Name = "w", Lat = 46.5, Lon = 10.5 })) { track };
            string file = Path.Combine(_dir, "out.kml");

            new KmlManager().Export(file, sel, "test 1.0");

            var placemarks = XDocument.Load(file).Descendants(KmlManager.Kml + "Placemark").ToList();
            Assert.Equal(new[] { "w", "t" }, placemarks.Select(p => (string)p.Element(KmlManager.Kml + "name")));
            Assert.Equal("10.5,46.5,0", (string)placemarks[0].Descendants(KmlManager.Kml + "coordinates").Single());
            Assert.Equal("11,47,0 11.1,47.1,5", (string)placemarks[1].Descendants(KmlManager.Kml + "coordinates").Single());

            // The importer reads KML and KMZ files through MarkFileManager.
            var reader = new MarkFileManager();
            await reader.Read(File.OpenRead(file), file);
            Assert.Equal("w", Assert.Single(reader.GetMarks().OfType<WaypointEx>()).Mark.Name);
            Assert.Equal(new[] { 47, 47.1 }, Assert.Single(reader.GetMarks().OfType<TrackEx>()).Track.SelectMany(s => s).Select(p => p.Lat));
        }
    }
}
