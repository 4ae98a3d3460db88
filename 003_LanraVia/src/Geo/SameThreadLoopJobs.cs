using System.Threading;

namespace LanraVia.Geo
{
    /// <summary>
    /// Runs jobs one after the other on one dedicated thread (for resources bound to the thread
    /// that made them, such as a GL context or a native session). DoJob hands a job over with
    /// ReportNewJob and waits until RenderJob on the loop thread calls ReportJobDone.
    /// </summary>
    public abstract class SameThreadLoopJobs<T>
    {
        readonly object _callLock = new object();
        readonly AutoResetEvent _newJob = new AutoResetEvent(false);
        readonly AutoResetEvent _jobDone = new AutoResetEvent(false);
        Thread _thread;
        volatile bool _stop;

        public abstract T DoJob(params object[] parameter);

        /// <summary>
        /// Runs on the loop thread when the loop starts.
        /// </summary>
        protected virtual void InitLoop()
        {
        }

        /// <summary>
        /// Runs on the loop thread when the loop ends.
        /// </summary>
        protected virtual void CancelLoop()
        {
        }

        /// <summary>
        /// Runs the job on the loop thread; must call ReportJobDone.
        /// </summary>
        protected abstract void RenderJob();

        public bool IsRunning => _thread != null;

        public void RunLoop()
        {
            if (_thread != null)
                return;
            _stop = false;
            _thread = new Thread(Loop) { IsBackground = true, Name = GetType().Name };
            _thread.Start();
        }

        public void StopLoop()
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

        /// <summary>
        /// Hands the prepared job to the loop thread and waits until it is done. Without a
        /// running loop nothing happens.
        /// </summary>
        protected void ReportNewJob()
        {
            lock (_callLock)
            {
                if (_thread == null)
                    return;
                _newJob.Set();
                _jobDone.WaitOne();
            }
        }

        protected void ReportJobDone()
        {
            _jobDone.Set();
        }

        void Loop()
        {
            InitLoop();
            while (true)
            {
                _newJob.WaitOne();
                if (_stop)
                    break;
                RenderJob();
            }
            CancelLoop();
            // A caller that handed a job over while the loop stopped is released.
            _jobDone.Set();
        }
    }
}
