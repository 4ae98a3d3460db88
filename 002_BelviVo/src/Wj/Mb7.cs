/*
 * Runs a background loop that sleeps on an auto-reset event, then visits the map control's layers
 * from highest draw order down and runs each layer's pending tile jobs. Public calls wake it up,
 * or cancel and wake it so it stops. A layer whose jobs are all done has its render statistic
 * reset and asks for a render.
 */
using LanraVia.Geo;
using SylaNor.Maps;
using SylaNor.Maps.World;
using BelviVo;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace Wj
    {
    public class Mb7
        {
        private EventWaitHandle _wakeUp;
        private CancellationTokenSource _cancellation;
        private IMapControlQvx1 _mapControl;

        /// <summary>
        /// The job loop of the map control's layers; it starts at once and waits to be woken.
        /// </summary>
        public Mb7(IMapControlQvx1 mapControl)
            {
            _mapControl = mapControl;
            StartTileLoop();
            }

        public void zCi()
            {
            // Cancel comes before Set, so the loop wakes and finds the token cancelled at its next
            // while check instead of waiting again.
            _cancellation.Cancel();
            _wakeUp.Set();
            }

        public void mCA()
            {
            _wakeUp.Set();
            }

        private void StartTileLoop()
            {
            var az = this;
            _wakeUp = new AutoResetEvent(false);
            _cancellation = new CancellationTokenSource();
            var token = _cancellation.Token;

            // The continuation hands the finished loop task, including any fault, to CheckTask.
            Task.Run(() => ProcessTileJobs(az, token), token).ContinueWith(l => HelperSystem.CheckTask(l, SJ0.Q903(191082)));
            }

        private async Task ProcessTileJobs(Mb7 az, CancellationToken cancellationToken)
            {
            while (!cancellationToken.IsCancellationRequested)
                {
                // Returns on Set or after the timeout; several Sets before a wait collapse into
                // one pass.
                az._wakeUp.WaitOne(TimeSpan.FromSeconds(10000d));

                if (az._mapControl.Layer.Basemap == null) continue;

                var db = new Dictionary<String, Boolean>();

                var rows = az._mapControl.Layer.OrderByDescending(l => l.DrawOrder);
                foreach (var l in rows)
                    {
                    var tp = (Iwz)l.TilePreparer;

                    if (tp.PendingJobCount() <= 0) continue;

                    // ToList fixes which jobs run before any of them is awaited.
                    var j = tp.w1p0().Where(k => !k.gCl()).ToList();
                    foreach (var m in j)
                        {
                        // A job over the limit is skipped for this pass, and later jobs are still
                        // tried.
                        if (tp.RunningJobCount() >= QvxApp.Settings.Maps.MaxConcurrentTileJobs) continue;

                        m.AEW().FullyCovering = db.ContainsKey(m.AEW().LevelKey);
                        if (m.AEW().FullyCovering) tp.O1pH(true);

                        await tp.DoJob(m).ConfigureAwait(false);

                        if (m.AEW().FullyCovering) db[m.AEW().LevelKey] = true;
                        }

                    if (tp.PendingJobCount() != 0) continue;

                    l.ResetRenderStatistic();
                    az._mapControl.RequestRenderLoop(eRenderLoopFlags.Render);
                    }
                }
            }
        }
    }
