using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Geo;
using SylaNor.Maps;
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
        public void ATrackWhoseGeometryChangedIsBuiltAgain()
        {
            var view = System.Reflection.DispatchProxy.Create<IMapControlQvx1, MapSourceTests.MapView>();
            var track = new LanraVia.Db.TrackEx(new LanraVia.Db.Track { Name = "Loop" }, null);
            new SylaNor.Maps.Scene.PolylineRenderer(view).ApplyChange(track, LanraVia.Db.WhatsChanging.Geometry);
        }
    }
}
