using SylaNor.Maps;
using Wj;

namespace LanraVia.Db
{
    /// <summary>
    /// The render jobs of a raster map layer.
    /// </summary>
    public class TilePrepareOnMainThread : zbF, ITilePreparer
    {
        public TilePrepareOnMainThread(FbB a_layer, IMapControlQvx1 a_mapControl)
            : base(a_layer, a_mapControl)
        {
        }

        public void DeleteDlists()
        {
            N1qD();
        }
    }
}
