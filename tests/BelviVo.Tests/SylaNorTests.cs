using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Geo;
using SylaNor.Maps;
using SylaNor.Maps.Source.Sqlite;
using Wj;
using Xunit;

namespace BelviVo.Tests
{
    public class SylaNorTests
    {
        /// <summary>
        /// Records on which thread the loop steps run; a job squares its number.
        /// </summary>
        private class ThreadJobs : SameThreadLoopJobs<int>
        {
            public readonly List<int> Threads = new List<int>();
            private int _input, _result;

            public void Start() => RunLoop();
            public void Stop() => StopLoop();

            public override int DoJob(params object[] parameter)
            {
                lock (Threads)
                {
                    _input = (int)parameter[0];
                    _result = -1;
                    ReportNewJob();
                    return _result;
                }
            }

            protected override void InitLoop() => Threads.Add(Thread.CurrentThread.ManagedThreadId);
            protected override void CancelLoop() => Threads.Add(Thread.CurrentThread.ManagedThreadId);

            protected override void RenderJob()
            {
                Threads.Add(Thread.CurrentThread.ManagedThreadId);
                _result = _input * _input;
                ReportJobDone();
            }
        }

        [Fact]
        public async Task LoopJobsRunOnTheLoopThreadAndDoJobWaitsForTheResult()
        {
            var jobs = new ThreadJobs();
            Assert.Equal(-1, jobs.DoJob(3));

            jobs.Start();
            var results = await Task.WhenAll(Task.Run(() => jobs.DoJob(3)), Task.Run(() => jobs.DoJob(4)));
            jobs.Stop();

            Assert.Equal(new[] { 9, 16 }, results);
            Assert.Equal(4, jobs.Threads.Count);
            Assert.Single(new HashSet<int>(jobs.Threads));
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, jobs.Threads[0]);
            Assert.Equal(-1, jobs.DoJob(5));
        }

        [Fact]
        public void PicturePagesAreHalvedKeepingTheirColours()
        {
            // Blue, green, red, alpha bytes read as one little-endian int.
            const int red = unchecked((int)0xFFFF0000), blue = unchecked((int)0xFF0000FF);
            var page = new int[4, 4];
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    page[row, col] = col < 2 ? red : blue;
            var half = new int[2, 2];

            using (var source = Y6L.mTd<int>(page))
            using (var target = Y6L.mTd<int>(half))
            using (var from = BMapSharpFactory.drawingBitmapFromByte(source))
            using (var to = BMapSharpFactory.drawingBitmapFromByte(target))
                BMapSharpDraw.DrawBitmap(from, to, DrawQuality.Best);

            Assert.Equal(new[] { red, blue, red, blue }, half.Cast<int>());
        }

        [Fact]
        public void OruxMapsCalibrationGivesTheLayersOfTheMap()
        {
            const string xml = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<OruxTracker xmlns=""http://oruxtracker.com/app/res/calibration"" versionCode=""3.0"">
  <MapCalibration layers=""true"" layerLevel=""0"">
    <MapName><![CDATA[Alps]]></MapName>
    <OruxTracker versionCode=""2.1"">
      <MapCalibration layers=""false"" layerLevel=""12"">
        <MapName><![CDATA[Alps 12]]></MapName>
        <MapChunks xMax=""3"" yMax=""2"" datum=""WGS84"" projection=""Mercator"" img_height=""512"" img_width=""512"" file_name=""Alps 12"" />
        <MapDimensions height=""1024"" width=""1536"" />
        <MapBounds minLat=""47.0"" maxLat=""47.5"" minLon=""11.0"" maxLon=""11.75"" />
        <CalibrationPoints>
          <CalibrationPoint corner=""TL"" lon=""11.0"" lat=""47.5"" />
          <CalibrationPoint corner=""BR"" lon=""11.75"" lat=""47.0"" />
        </CalibrationPoints>
      </MapCalibration>
    </OruxTracker>
    <OruxTracker versionCode=""2.1"">
      <MapCalibration layers=""false"" layerLevel=""13"">
        <MapName><![CDATA[Alps 13]]></MapName>
        <MapChunks xMax=""6"" yMax=""4"" datum=""WGS84"" projection=""Mercator"" img_height=""512"" img_width=""512"" file_name=""Alps 13"" />
        <MapDimensions height=""2048"" width=""3072"" />
        <MapBounds minLat=""47.0"" maxLat=""47.5"" minLon=""11.0"" maxLon=""11.75"" />
      </MapCalibration>
    </OruxTracker>
  </MapCalibration>
</OruxTracker>";

            var orux = HelperX.DeserialiseXmlString<OruxTracker>(xml, out var error);

            Assert.Null(error);
            Assert.Equal("Alps", orux.MapCalibration.MapName);
            var layers = orux.MapCalibration.OruxTracker.Select(t => t.MapCalibration).ToList();
            Assert.Equal(new[] { 12, 13 }, layers.Select(l => l.layerLevel));
            // The reader takes the last, most detailed layer.
            var last = layers.Last();
            Assert.Equal("Alps 13", last.MapName);
            Assert.Equal((3072, 2048), (last.MapDimensions.width, last.MapDimensions.height));
            Assert.Equal((47.0m, 47.5m, 11.0m, 11.75m), (last.MapBounds.minLat, last.MapBounds.maxLat, last.MapBounds.minLon, last.MapBounds.maxLon));
            Assert.Equal((6, 4, 512), (last.MapChunks.xMax, last.MapChunks.yMax, last.MapChunks.img_width));
            Assert.Equal(new[] { "TL", "BR" }, layers[0].CalibrationPoints.Select(p => p.corner));
            Assert.Equal(47.5m, layers[0].CalibrationPoints[0].lat);
        }
    }
}
