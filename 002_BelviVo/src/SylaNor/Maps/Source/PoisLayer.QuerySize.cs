using LanraVia.Geo;

namespace SylaNor.Maps.Source
{
    public partial class PoisLayer
    {
        /// <summary>
        /// By default a query tile is as wide as a tile of the scene level.
        /// </summary>
        protected virtual double Idpvalue(int level)
        {
            return TileLevel.GetTileWidthDegree(level);
        }
    }
}
