using System.Collections.Generic;
using System.Threading.Tasks;
using Wj;

namespace LanraVia.Db
{
    /// <summary>
    /// The preparer of a layer that draws itself in the world (lines of tracks, routes): it has
    /// no tile jobs and no images.
    /// </summary>
    public class TilePreparer : IRenderTilePreparer
    {
        public int PendingJobCount()
        {
            return 0;
        }

        public ICollection<tbj> w1p0()
        {
            return new List<tbj>();
        }

        public int RunningJobCount()
        {
            return 0;
        }

        public void O1pH(bool value)
        {
        }

        public Task DoJob(tbj job)
        {
            return Task.CompletedTask;
        }

        public ABj U1qU(string key)
        {
            return null;
        }

        public void Refresh()
        {
        }

        public void ClearBitmaps()
        {
        }

        public void Invalidate()
        {
        }

        public void Prepare()
        {
        }

        public void Dispose()
        {
        }
    }
}
