using SylaNor.Maps;
using Wj;

namespace LanraVia.Db
{
    /// <summary>
    /// The render jobs of a vector map layer whose tiles are drawn in several layers.
    /// </summary>
    public class RenderTilePreparerMultiLayered : zbF, IRenderTilePreparer
    {
        public RenderTilePreparerMultiLayered(FbB a_layer, IMapControlQvx1 a_mapControl)
            : base(a_layer, a_mapControl)
        {
        }

        public void Refresh()
        {
            N1qD();
        }

        public void ClearBitmaps()
        {
            y1q4();
        }

        public void Invalidate()
        {
            N1qD();
        }

        public void Prepare()
        {
            y1q4();
        }
    }
}
