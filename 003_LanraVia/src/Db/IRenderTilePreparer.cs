using System;

namespace LanraVia.Db
{
    /// <summary>
    /// The render jobs of a vector map layer.
    /// </summary>
    public interface IRenderTilePreparer : Wj.Iwz, IDisposable
    {
        /// <summary>
        /// Renders every tile again (new data of the source).
        /// </summary>
        void Refresh();

        /// <summary>
        /// Drops the cached images.
        /// </summary>
        void ClearBitmaps();

        /// <summary>
        /// The mark of the layer changed: its tiles are rendered again.
        /// </summary>
        void Invalidate();

        /// <summary>
        /// The tiles of a new level are rendered: cached images of the old level are dropped.
        /// </summary>
        void Prepare();
    }
}
