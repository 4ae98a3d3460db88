namespace SylaNor.Maps.Source
{
    public partial class QmvPoisLayer
    {
        /// <summary>
        /// First part of the keys under which this layer caches its pois per level.
        /// </summary>
        readonly string _cachePoiGeneric = nameof(QmvPoisLayer) + "_";
    }
}
