using System;
using System.Threading;

namespace LanraVia.Geo
{
    /// <summary>
    /// Runs jobs on one worker thread of its own, for resources that only work on the thread that
    /// created them (a GL context, a native session). InitLoop, every RenderJob and CancelLoop
    /// run on that thread; DoJob, called from any thread, waits until its job is done.
    /// </summary>
    public abstract class SameThreadLoopJobs<T> : IDisposable
    {
        private readonly object _jobLock = new object();
        private readonly AutoResetEvent _newJob = new AutoResetEvent(false);
        private readonly AutoResetEvent _jobDone = new AutoResetEvent(false);
        private Thread _thread;
        private volatile bool _stop;
        private volatile bool _running;
        private volatile bool _jobPending;
        private volatile int _jobNumber;

        /// <summary>
        /// Hands a job to the loop thread and returns its result.
        /// </summary>
        public abstract T DoJob(params object[] parameter);

        /// <summary>
        /// Set up on the loop thread before the first job.
        /// </summary>
        protected virtual void InitLoop()
        {
        }

        /// <summary>
        /// Clean up on the loop thread when the loop stops.
        /// </summary>
        protected virtual void CancelLoop()
        {
        }

        /// <summary>
        /// Does the current job on the loop thread; must end with ReportJobDone.
        /// </summary>
        protected abstract void RenderJob();

        /// <summary>
        /// Starts the loop thread, unless it runs, and returns when InitLoop is done.
        /// </summary>
        protected void RunLoop()
        {
            if (_thread != null)
                return;
            _stop = false;
            using (var ready = new ManualResetEventSlim(false))
            {
                _thread = new Thread(() => Loop(ready)) { IsBackground = true, Name = GetType().Name };
                _thread.Start();
                ready.Wait();
            }
        }

        /// <summary>
        /// Stops the loop thread after the running job and waits for it.
        /// </summary>
        protected void StopLoop()
        {
            var thread = _thread;
            if (thread == null)
                return;
            _stop = true;
            _newJob.Set();
            if (thread != Thread.CurrentThread)
                thread.Join();
            _thread = null;
        }

        private void Loop(ManualResetEventSlim ready)
        {
            try
            {
                InitLoop();
                _running = true;
            }
            finally
            {
                ready.Set();
            }

            while (true)
            {
                _newJob.WaitOne();
                if (_stop)
                    break;
                int job = _jobNumber;
                try
                {
                    RenderJob();
                }
                finally
                {
                    // A job that failed must still release the waiting DoJob; the next caller's
                    // job, already pending, is not released before it has run.
                    if (_jobPending && _jobNumber == job)
                        ReportJobDone();
                }
            }

            _running = false;
            try
            {
                CancelLoop();
            }
            finally
            {
                if (_jobPending)
                    ReportJobDone();
            }
        }

        /// <summary>
        /// Lets the loop thread do the job that DoJob has stored and waits until it is done. Jobs
        /// of several callers run one after the other. Without a running loop it returns at once.
        /// </summary>
        protected void ReportNewJob()
        {
            lock (_jobLock)
            {
                if (!_running || _stop)
                    return;
                _jobNumber++;
                _jobPending = true;
                _newJob.Set();
                _jobDone.WaitOne();
            }
        }

        /// <summary>
        /// Called by RenderJob when the job is done.
        /// </summary>
        protected void ReportJobDone()
        {
            _jobPending = false;
            _jobDone.Set();
        }

        public virtual void Dispose()
        {
            StopLoop();
        }
    }
}
