using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Geo;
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
    }
}
