using LanraVia.Geo;

namespace BelviVo.Search
{
    /// <summary>
    /// A search around a place: the centre, the radius in metres and the largest number of results.
    /// </summary>
    public class SearchOptions
    {
        public SearchOptions(Coordinate center, int radiusMeter)
        {
            Center = center;
            RadiusMeter = radiusMeter;
        }

        public Coordinate Center { get; }
        public int RadiusMeter { get; }
        public int MaxResults { get; set; }
    }
}
