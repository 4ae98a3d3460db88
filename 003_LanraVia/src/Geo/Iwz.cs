using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Geo
{
    /// <summary>
    /// The preparer of a layer's tiles: its queue of jobs and how many run.
    /// </summary>
    public interface Iwz
    {
        /// <summary>
        /// Jobs waiting.
        /// </summary>
        int g1qs();

        /// <summary>
        /// Jobs running.
        /// </summary>
        int h1qE();

        ICollection<tbj> w1p0();

        /// <summary>
        /// Marks the layer's tiles as fully covering.
        /// </summary>
        void O1pH(bool value);

        Task DoJob(tbj job);
    }
}
