using System;
using System.Globalization;
using System.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Geo.Astro;
using LanraVia.Geo.RTree;
using Xunit;

namespace BelviVo.Tests
{
    public class GeoTests
    {
        [Fact]
        public void DistanceAndCourseFollowTheGreatCircle()
        {
            var origin = new Coordinate(0, 0);

            Assert.Equal(111194.9, Calculations.CalcDistanceMeter(origin, new Coordinate(0, 1)), 1);
            Assert.Equal(90, Calculations.CalcCourse(origin, new Coordinate(0, 1)), 6);
            Assert.Equal(0, Calculations.CalcCourse(origin, new Coordinate(1, 0)), 6);
            Assert.Equal(270, Calculations.CalcCourse(origin, new Coordinate(0, -1)), 6);

            var vienna = new Coordinate(48.2082, 16.3738);
            var munich = new Coordinate(48.1351, 11.5820);
            double d = Calculations.CalcDistanceMeter(vienna, munich);
            double course = Calculations.CalcCourse(vienna, munich);
            Assert.InRange(d, 355000, 357000);

            // Going the distance on the course from Vienna ends in Munich.
            var reached = Calculations.CalcPointDistCourse(vienna, d, course);
            Assert.True(Calculations.CalcDistanceMeter(reached, munich) < 1);
        }

        [Fact]
        public void AreasContainJoinAndSplit()
        {
            var area = new LocationArea(48, 11, 47, 13);

            Assert.Equal(2, area.Width);
            Assert.Equal(1, area.Height);
            Assert.True(area.IsPointIn(new Coordinate(47.5, 12), 0));
            Assert.False(area.IsPointIn(new Coordinate(48.05, 12), 0));
            Assert.True(area.IsPointIn(new Coordinate(48.05, 12), 0.1));

            var east = new LocationArea(47.8, 12.5, 46, 14);
            Assert.True(area.IsIntersecting(east));
            Assert.False(area.IsIntersecting(new LocationArea(46, 11, 45, 13)));
            Assert.False(east.IsFullyIn(area));
            Assert.True(new LocationArea(47.6, 11.5, 47.2, 12).IsFullyIn(area));

            var union = area.Union(east);
            Assert.Equal((48d, 11d, 46d, 14d), (union.North, union.West, union.South, union.East));
            Assert.Equal(48, area.North);

            var empty = new LocationArea();
            Assert.False(empty.IsDef);
            empty.Join(area);
            Assert.True(empty.IsDef && empty.IsFullyIn(area) && area.IsFullyIn(empty));

            var bigger = area.Scale(2, false);
            Assert.Equal((48.5d, 10d, 46.5d, 14d), (bigger.North, bigger.West, bigger.South, bigger.East));

            var quads = area.Quads;
            Assert.Equal(4, quads.Length);
            Assert.Equal((48d, 11d, 47.5d, 12d), (quads[0].North, quads[0].West, quads[0].South, quads[0].East));
            Assert.All(quads, q => Assert.Equal(area.Level + 1, q.Level));

            // A square of 1 km around a point is 1 km high.
            var square = new LocationArea(new Coordinate(48, 11), 500);
            Assert.Equal(1000, square.HeightInMeter, 3);
            Assert.Equal(1000, square.WidthInMeter, 0);
        }

        [Fact]
        public void UnitsFormatInTheChosenSystem()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Units.Init(Units.eUnits.Metric);
                Assert.Equal("850 m", Units.ToStringDist(850));
                Assert.Equal("12.3 km", Units.ToStringDist(12345));
                Assert.Equal("1,234 m", Units.ToStringAlt(1234));
                Assert.Equal("50 km/h", Units.ToStringSpeed(50));

                Units.Init(Units.eUnits.Imperial);
                Assert.Equal("328 ft", Units.ToStringDist(100));
                Assert.Equal("1.00 mi", Units.ToStringDist(Units.MeterPerMile));
                Assert.True(Units.ParseAlt("1000 ft", out double alt));
                Assert.Equal(304.8, alt, 6);

                Units.Init(Units.eUnits.Nautical);
                Assert.Equal("10 kn", Units.ToStringSpeed(18.52));
                Assert.Equal("5.4 kn", Units.ToStringSpeed(10));

                Units.Init(Units.eUnits.SquareKm);
                Assert.Equal("2.500 km²", Units.ToStringArea(2500000));

                Assert.Equal("01:01:05", Units.ToStringDuration(3665));
                Assert.Equal("1:01 h", Units.ToStringDuration(3665, true));
                Assert.Equal("2d 03:00:00", Units.ToStringDuration(2 * 86400 + 3 * 3600));
                Assert.Equal("1.5 MB", Units.FormatSizeMem(1.5 * 1024 * 1024));
                Assert.Equal("1:25,000", Units.ToStringMapscale(25000));
                Assert.Equal("SW", Units.ToStringCourseWindrose(226));
                Assert.Equal("359°", Units.ToStringCourse(-1));
                Assert.Equal(12.5, Units.StringToDouble("12,5"));
                Assert.Equal(12.5, Units.StringToDouble(" 12.5 "));
                Assert.True(double.IsNaN(Units.StringToDouble("x")));
                Assert.Equal("16.37380", Units.FormatDouble5US(16.3738));
            }
            finally
            {
                Units.Init(Units.eUnits.Metric);
                Units.Init(Units.eUnits.Hectare);
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CoordinatesAreWrittenAndReadInTheCurrentSystem()
        {
            try
            {
                Coordinatesystems.Init(eCoordinatesystem.WGS84);
                var c = new Coordinate(48.2, 16.37);
                Assert.Equal("N48° 12.000' E016° 22.200'", Coordinatesystems.ToStringCoo(c));
                Assert.Equal("S33° 51.000' W070° 40.200'", Coordinatesystems.ToStringCoo(new Coordinate(-33.85, -70.67)));

                Coordinate read = null;
                Assert.True(Coordinatesystems.TryParse("N48° 12.000' E016° 22.200'", ref read));
                Assert.True(Coordinate.IsCoordinatesClose(c, read, 1e-9, 0));
                Assert.True(Coordinatesystems.TryParse("48.2, 16.37", ref read));
                Assert.True(Coordinate.IsCoordinatesClose(c, read, 1e-9, 0));
                Assert.True(Coordinatesystems.TryParse("48°12'00\"N 16°22'12\"E", ref read));
                Assert.True(Coordinate.IsCoordinatesClose(c, read, 1e-9, 0));
                Assert.True(Coordinatesystems.TryParse("16 22.2 O 48 12 N", ref read));
                Assert.True(Coordinate.IsCoordinatesClose(c, read, 1e-9, 0));

                // A failed parse leaves the coordinate as it was.
                var kept = read;
                Assert.False(Coordinatesystems.TryParse("somewhere", ref read));
                Assert.False(Coordinatesystems.TryParse("95 10", ref read));
                Assert.Same(kept, read);

                // Gauss-Krüger (Potsdam datum): Munich lies in zone 4, and the metres read back
                // to the same place.
                Coordinatesystems.Init(eCoordinatesystem.GK_Potsdam);
                var munich = new Coordinate(48.1372, 11.5756);
                string gk = Coordinatesystems.ToStringCoo(munich);
                var parts = gk.Split(' ');
                Assert.InRange(double.Parse(parts[0], CultureInfo.InvariantCulture), 4400000, 4500000);
                Assert.InRange(double.Parse(parts[1], CultureInfo.InvariantCulture), 5300000, 5360000);
                Assert.True(Coordinatesystems.TryParse(gk, ref read));
                Assert.True(Calculations.CalcDistanceMeter(munich, read) < 2);
            }
            finally
            {
                Coordinatesystems.Init(eCoordinatesystem.WGS84);
            }
        }

        [Fact]
        public void TheSunAndMoonStandWhereTheAlmanacSays()
        {
            var solstice = new DateTime(2024, 6, 20, 12, 0, 0, DateTimeKind.Utc);
            var terminator = DayNightTerminator.CalcTerminator(solstice, out Coordinate sun, out Coordinate moon);
            Assert.InRange(sun.Latitude, 23.3, 23.5);
            Assert.InRange(sun.Longitude, -2, 2);
            // Below the sun at noon the night begins at the southern polar circle.
            Assert.InRange(terminator.Find(p => p.X == 0).Y, -66.8, -66.3);

            DayNightTerminator.CalcTerminator(new DateTime(2024, 6, 6, 13, 0, 0, DateTimeKind.Utc), out _, out Coordinate newMoon);
            DayNightTerminator.CalcTerminator(new DateTime(2024, 6, 22, 1, 0, 0, DateTimeKind.Utc), out _, out Coordinate fullMoon);
            Assert.Equal(0, newMoon.Altitude);
            Assert.Equal(4, fullMoon.Altitude);
        }

        [Fact]
        public void PlacedBoxesKeepOthersOut()
        {
            var boxes = new RTreeOverlap();
            Assert.False(boxes.IsOverlapping(0, 0, 100, 20));
            Assert.True(boxes.IsOverlapping(90, 10, 50, 20));
            Assert.False(boxes.IsOverlapping(100, 0, 50, 20));
            // A centred box is placed around its point; checking alone places nothing.
            Assert.True(boxes.IsOverlapping(160, 10, 40, 10, "", RTreeOverlap.eCheckMode.CheckOnly, true, true));
            Assert.False(boxes.IsOverlapping(300, 300, 10, 10, "", RTreeOverlap.eCheckMode.CheckOnly));
            Assert.False(boxes.IsOverlapping(300, 300, 10, 10));
            Assert.Equal(3, boxes.Count);
        }

        [Fact]
        public void JoinedAndShortenedMarksKeepTheResultInTheFirst()
        {
            TrackEx Line(double lat)
            {
                var t = new TrackEx(new Track(), null);
                t.Track.Add(new Segment(Enumerable.Range(0, 3).Select(i => (IMarkPoint)new Trackpoint { Lat = lat, Lon = i })));
                return t;
            }
            var a = Line(0);
            var b = Line(1);
            TrackProzessor.JoinTracks(a, (Trackpoint)a.Track[0][1], b, (Trackpoint)b.Track[0][1]);
            Assert.Equal(new[] { "0/0", "0/1", "1/1", "1/2" }, a.Track.AllJoined().Select(p => p.Lat + "/" + p.Lon));
            Assert.Equal(3, b.Track.AllJoined().Count);

            RouteEx Route(double lat) => new RouteEx(new Route(), null) { RWPs = Enumerable.Range(0, 4).Select(i => new RouteWaypoint { Lat = lat, Lon = i }).ToList() };
            var r = Route(0);
            var s = Route(1);
            TrackProzessor.JoinRoutes(r, r.RWPs[2], s, s.RWPs[3]);
            Assert.Equal(new[] { "0/0", "0/1", "0/2", "1/3" }, r.RWPs.Select(p => p.Lat + "/" + p.Lon));
            Assert.True(r.NeedRecalc);

            var cut = Route(0);
            cut.RWPs[1].Flags = (int)EnumsConsts.RouteFlags.Shape;
            TrackProzessor.ShortenRouteOnMap(cut, new Coordinate(0.001, 1.1));
            Assert.Equal(2, cut.RWPs.Count);
            Assert.True(cut.RWPs[1].IsRelevant);

            var track = new Segment(Enumerable.Range(0, 5).Select(i => (IMarkPoint)new Trackpoint { Lat = 0, Lon = i }));
            Assert.Equal(new[] { 1, 1, 2, 2, 3 }, track.GetTrpIdx2RwpIdx(new[] { r.RWPs[0], r.RWPs[2], new RouteWaypoint { Lat = 0, Lon = 4 } }));
            Assert.Equal(4, track.BoundingBox.East);
        }

        [Fact]
        public void SpeedAndCourseComeFromThePointsTimes()
        {
            var start = new DateTime(2024, 5, 1, 10, 0, 0);
            var t = new TrackEx(new Track(), null);
            t.Track.Add(new Segment(Enumerable.Range(0, 3).Select(i => (IMarkPoint)new Trackpoint { Lat = 0, Lon = i * 0.01, Datetime = start.AddMinutes(i) })));
            Assert.True(TrackProzessor.CalcSpeedCourse(new Selection(t)).Result);
            var p = t.Track.GetPoint(2);
            // 1112 m a minute to the east.
            Assert.Equal(66.7, p.Speed, 1);
            Assert.Equal(90, p.Course, 3);
        }

        [Fact]
        public void PhotosArePlacedWithTheClockOffsetOfTheReferencePhoto()
        {
            // The calls of the photo dialog (AssignCoordinates): offset from the reference photo,
            // then each other photo placed by its time moved by it.
            var start = new DateTime(2024, 5, 1, 10, 0, 0);
            var track = new Segments();
            track.Add(new Segment(Enumerable.Range(0, 10).Select(i => (IMarkPoint)new Trackpoint { Lat = 0, Lon = i * 0.01, Datetime = start.AddMinutes(i) })));
            // The camera's clock is an hour ahead: the reference photo was taken at the fourth
            // point, the other one at the seventh.
            var reference = new Photo { Lat = 0, Lon = 0.03, Datetime = start.AddMinutes(63) };
            var photo = new Photo { Datetime = start.AddMinutes(66) };
            track.ClosestPointPosition(reference, out int offset);
            var index = track.ClosestPointTime(photo, offset, out int newtime);
            track.InterpolateTime(photo, index, newtime);
            Assert.Equal(-3600, offset);
            Assert.Equal(0.06, photo.Lon, 6);
        }
    }
}
