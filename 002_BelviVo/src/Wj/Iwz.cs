using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wj
{
    /// <summary>
    /// Render jobs of one map layer, as the job loop (Mb7) drives them.
    /// </summary>
    public interface Iwz
    {
        /// <summary>
        /// The number of jobs not yet done.
        /// </summary>
        int PendingJobCount();

        ICollection<tbj> w1p0();

        /// <summary>
        /// The number of jobs rendering now.
        /// </summary>
        int RunningJobCount();

        void O1pH(bool value);

        Task DoJob(tbj job);

        /// <summary>
        /// The rendered image of a tile by its key; null when there is none.
        /// </summary>
        ABj U1qU(string key);
    }
}
