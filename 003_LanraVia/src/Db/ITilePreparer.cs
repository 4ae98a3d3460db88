using System;

namespace LanraVia.Db
{
    /// <summary>
    /// The render jobs of a raster map layer.
    /// </summary>
    public interface ITilePreparer : Wj.Iwz, IDisposable
    {
        /// <summary>
        /// Drops the prepared images after a change of the layer; its tiles are rendered again.
        /// </summary>
        void DeleteDlists();
    }
}
