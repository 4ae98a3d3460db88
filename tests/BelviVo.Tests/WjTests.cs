using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Galtevio;
using LanraVia.Db;
using Wj;
using Xunit;

namespace BelviVo.Tests
{
    public class WjTests
    {
        [Fact]
        public void ResizeToAspectClipsToTheTargetAndTrimsBackToTheAspect()
        {
            qwJ wide = new qwJ(0, 0, 200, 100);

            qwJ clipped = wide.ResizeToAspect(new qwJ(0, 0, 100, 80));
            qwJ trimmed = wide.ResizeToAspect(new qwJ(0, 0, 100, 80), true);

            Assert.Equal(new qwJ(0, 0, 100, 80), clipped);
            Assert.Equal(new qwJ(0, 0, 100, 50), trimmed);
        }

        [Fact]
        public void ExpandGrowsEverySideAndClipsOnlyToGivenBounds()
        {
            qwJ r = new qwJ(5, 5, 10, 10);

            Assert.Equal(new qwJ(3, 2, 14, 16), r.Expand(2, 3));
            Assert.Equal(new qwJ(3, 2, 12, 13), r.Expand(2, 3, new FwN(15, 15)));
            Assert.Equal(qwJ.mae, r.Expand(2, 3, new FwN(1, 1)));
        }

        [Fact]
        public void ContainsAndIntersectionLeaveOutTheFarEdges()
        {
            qwJ r = new qwJ(0, 0, 10, 10);

            Assert.True(r.Contains(0, 9));
            Assert.False(r.Contains(10, 5));
            Assert.True(r.FaI(new qwJ(9, 9, 5, 5)));
            Assert.False(r.FaI(new qwJ(10, 0, 5, 5)));
            Assert.Equal(new qwJ(-1, 2, 7, 6), new[] { new qwJ(2, 2, 4, 4), new qwJ(-1, 5, 2, 3) }.BoundingBox());
        }

        [Fact]
        public void TryMoveWithinShiftsIntoTheBoundsOrReportsTooLarge()
        {
            Assert.True(new qwJ(-5, 12, 10, 10).TryMoveWithin(new FwN(20, 20), out qwJ moved));
            Assert.Equal(new qwJ(0, 10, 10, 10), moved);
            Assert.False(new qwJ(0, 0, 30, 10).TryMoveWithin(new FwN(20, 20), out _));
        }

        [Fact]
        public void FractionalOverlapAndAspectUseTheIntersection()
        {
            Pwc a = new Pwc(0, 0, 10, 10);

            Assert.Equal(0.25f, a.OverlapRatio(new Pwc(5, 5, 20, 20)));
            Assert.Equal(0f, a.OverlapRatio(new Pwc(20, 20, 5, 5)));
            Pwc matched = a.MatchAspectRatio(2f);
            Assert.Equal(new[] { -5f, 0f, 20f, 10f }, new[] { matched.X, matched.Y, matched.Width, matched.FIY() });
        }

        [Fact]
        public void PolylineGivesBoxLengthAndThePointAtADistance()
        {
            List<IntPoint> line = new List<IntPoint> { new IntPoint(0, 0), new IntPoint(10, 0), new IntPoint(10, 20) };

            Assert.Equal(new qwJ(0, 0, 10, 20), line.Ahe());
            Assert.Equal(30.0, line.nhC());
            Assert.Equal(new IntPoint(10, 5), line.lhN(15, out float angle));
            Assert.Equal(90f, angle);
            Assert.Equal(IntPoint.Empty, line.lhN(40, out _));
            Assert.Equal(qwJ.mae, new List<IntPoint>().Ahe());
        }

        [Fact]
        public void FlipAndTransposeTurnPixelArrays()
        {
            int[,] pixels = { { 1, 2, 3 }, { 4, 5, 6 } };

            Assert.Equal(new[,] { { 4, 5, 6 }, { 1, 2, 3 } }, GpV.gTj(pixels, ept.Vertical));
            Assert.Equal(new[,] { { 6, 5, 4 }, { 3, 2, 1 } }, GpV.gTj(pixels, ept.Both));
            Assert.Equal(new[,] { { 4, 1 }, { 5, 2 }, { 6, 3 } }, GpV.gTj(GpV.JTO(pixels), ept.Horizontal));
        }

        [Fact]
        public void AreaViewAndAreaConversionAddressTheArrayRows()
        {
            int[,] pixels = { { 1, 2, 3, 4 }, { 5, 6, 7, 8 }, { 9, 10, 11, 12 } };
            qwJ area = new qwJ(1, 1, 2, 2);

            using (J19<int> view = Y6L.ATs<int>(pixels, area))
            {
                Assert.Equal(new FwN(2, 2), view.Size);
                Assert.Equal(16, view.Stride);
                Assert.Equal(6, Marshal.ReadInt32(view.ImageData));
                Assert.Equal(11, Marshal.ReadInt32(view.GetData(1, 1)));
            }
            Assert.Equal(new long[,] { { 60, 70 }, { 100, 110 } }, YpY.kTf(pixels, (int p, ref long t) => t = p * 10L, area));

            // A small picture copied into a region of a larger one fills that region alone.
            int[,] target = new int[3, 4];
            ErxWin.Imaging.ImageCopy.CopyToRegion<int>(new[,] { { 1, 2 }, { 3, 4 } }, target, new IntPoint(1, 1));
            Assert.Equal(new[,] { { 0, 0, 0, 0 }, { 0, 1, 2, 0 }, { 0, 3, 4, 0 } }, target);
        }

        [Fact]
        public void PixelConversionsKeepTheChannelsAndWeighTheGrey()
        {
            H3X<byte> halfRed = new H3X<byte>(100, 20, 200, 128);

            Assert.Equal(new s3F<byte>(100, 20, 200), new[,] { { halfRed } }.RgbaToRgb()[0, 0]);
            Assert.Equal(new H3X<byte>(10, 20, 200, 255), new[,] { { new s3F<byte>(10, 20, 200) } }.RgbToRgba()[0, 0]);
            Assert.Equal(new byte[] { 255, 159, 63, 31, 75 }, new[,] { { new s3F<byte>(255, 255, 255), new s3F<byte>(0, 255, 0), new s3F<byte>(0, 0, 255), new s3F<byte>(255, 0, 0), new s3F<byte>(100, 20, 200) } }.RgbToLuminance().Cast<Luminance<byte>>().Select(l => l.Value));
            Assert.Equal(75, new[,] { { halfRed } }.RgbaToLuminance()[0, 0].Value);
            Assert.Equal(new H3X<byte>(80, 80, 80, 255), new[,] { { new Luminance<byte>(80) } }.LuminanceToRgba()[0, 0]);
            Assert.Equal(halfRed, H3X<byte>.FPF(halfRed.rPS()));
            Assert.True(new H3X<byte>(60, 70, 250, 255).TPB(new H3X<byte>(10, 20, 200, 205)));
            Assert.False(new H3X<byte>(61, 70, 250, 255).TPB(new H3X<byte>(10, 20, 200, 205)));
            Assert.True(new H3X<byte>(10, 20, 200, 0).TPB(new H3X<byte>(10, 20, 200, 255)));
        }

        [Fact]
        public void HsvConversionStoresHalfDegreesAndTurnsBackToTheSameColours()
        {
            s3F<byte>[,] colours = { { new s3F<byte>(0, 0, 255), new s3F<byte>(0, 128, 255), new s3F<byte>(0, 255, 0), new s3F<byte>(255, 0, 0), new s3F<byte>(255, 0, 255), new s3F<byte>(128, 128, 128), new s3F<byte>(0, 0, 0) } };

            Hsv<byte>[,] hsv = colours.RgbToHsv();

            Assert.Equal(new[] { "0,255,255", "15,255,255", "60,255,255", "120,255,255", "150,255,255", "0,0,128", "0,0,0" }, hsv.Cast<Hsv<byte>>().Select(h => h.ToString()));
            Assert.Equal(colours, hsv.HsvToRgb());
        }

        [Fact]
        public void DrawingClipsAtTheEdgesSkipsTransparentPixelsAndBlendsTheRest()
        {
            H3X<byte> black = H3X<byte>.bP5(), red = H3X<byte>.lPr(), green = H3X<byte>.OP0();
            ABj stamp = new ABj(new[,] { { red, new H3X<byte>(0, 0, 255, 128) }, { H3X<byte>.cPK(), green } });
            ABj image = new ABj(4, 3, black);

            image.FsC(stamp, 2, 0);
            image.FsC(stamp, 3, 2);

            H3X<byte> blended = new H3X<byte>(0, 0, 128, 255);
            Assert.Equal(new[,] { { black, black, red, blended }, { black, black, black, green }, { black, black, black, red } }, image.l6a());
            Assert.Equal(new[,] { { red, blended }, { black, green } }, image.H6s(2, 0, 2, 2).l6a());
            Assert.Equal(new[,] { { black, red } }, image.n6r(2, 1, false).l6a());
            image.Wsq(true, true);
            Assert.Equal(new[] { H3X<byte>.JPi(), black, black, black }, Enumerable.Range(0, 4).Select(x => image.l6a()[0, 3 - x]));
        }

        [Fact]
        public async Task KmlExportOfATrackReadsBackWithItsSegmentsAndLineStyle()
        {
            string file = Path.Combine(Path.GetTempPath(), "wj-kml-" + Guid.NewGuid().ToString("N") + ".kml");
            TrackEx track = new TrackEx(new Track { Name = "Loop", Info = "two parts" }, null);
            track.AddPoint(new Trackpoint { Lat = 47.1, Lon = 11.2, Alt = 500 }, -1);
            track.AddPoint(new Trackpoint { Lat = 47.2, Lon = 11.3, Alt = 600 }, -1);
            track.AddPoint(new Trackpoint { Lat = 47.3, Lon = 11.4, Alt = 700, Fp = true }, -1);
            try
            {
                Assert.Equal(1, new Sw8().Export(file, new List<IMarkEx> { track }, "test"));
                Sw8 reader = new Sw8();
                await reader.ReadAsync(File.OpenRead(file), file);

                TrackEx read = Assert.IsType<TrackEx>(Assert.Single(reader.Marks));
                Assert.Equal(new[] { "Loop", "two parts" }, new[] { read.Mark.Name, read.Mark.Info });
                Assert.Equal(new[] { 2, 1 }, read.Track.Select(s => s.Count));
                Trackpoint last = (Trackpoint)read.Track.Last()[0];
                Assert.Equal(new[] { 47.3, 11.4, 700 }, new[] { last.Lat, last.Lon, last.Alt });
                Assert.Equal(new[] { track.Mark.Color1, track.Mark.Size1 }, new[] { read.Mark.Color1, read.Mark.Size1 });
                Assert.NotEqual(0, read.Mark.Size1);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public async Task KmlWaypointTakesTheIconOfItsStyleMapFromBesideTheFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wj-kml-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "hut.kml");
            File.WriteAllBytes(Path.Combine(folder, "hut.png"), new byte[] { 1, 2, 3 });
            File.WriteAllText(file, "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>"
                + "<Style id=\"n\"><IconStyle><Icon><href>hut.png</href></Icon></IconStyle></Style>"
                + "<Style id=\"h\"><IconStyle><Icon><href>other.png</href></Icon></IconStyle></Style>"
                + "<StyleMap id=\"m\"><Pair><key>highlight</key><styleUrl>#h</styleUrl></Pair><Pair><key>normal</key><styleUrl>#n</styleUrl></Pair></StyleMap>"
                + "<Placemark><name>Hut</name><description>open</description><styleUrl>#m</styleUrl><Point><coordinates>11.4,47.3,1200</coordinates></Point></Placemark>"
                + "</Document></kml>");
            try
            {
                Sw8 reader = new Sw8();
                await reader.ReadAsync(File.OpenRead(file), file);

                Waypoint hut = Assert.IsType<Waypoint>(Assert.Single(reader.Marks).Mark);
                Assert.Equal(new object[] { "Hut", "open", 47.3, 11.4, 1200.0 }, new object[] { hut.Name, hut.Info, hut.Lat, hut.Lon, hut.Alt });
                Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), hut.Symbol);
                Assert.Equal(1, hut.Flagstyle);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FtpServerStopsWhileAClientIsConnected()
        {
            var server = new vw2();
            int port = Loopback.FreePort();
            server.Start(port, Path.GetTempPath());
            using var client = new System.Net.Sockets.TcpClient("127.0.0.1", port);
            var greeting = new byte[3];
            client.GetStream().ReadExactly(greeting);
            Assert.Equal("220", System.Text.Encoding.ASCII.GetString(greeting));
            // The session is listed right after its greeting is sent.
            System.Threading.Thread.Sleep(200);

            Assert.True(Task.Run(server.Dispose).Wait(10000));
        }
    }
}
