using LanraVia.Geo;

namespace LanraVia.Maps.Projection
{
    public interface IMapProjection
    {
        string Id { get; set; }

        LocationArea ValidGeoArea { get; set; }

        void LatLon2XY(double latitude, double longitude, out double x, out double y);

        Coordinate XY2LatLon(double x, double y);

        /// <summary>
        /// True when both project alike; by default only the same projection object is.
        /// </summary>
        bool IsSame(IMapProjection other)
        {
            return ReferenceEquals(this, other);
        }
    }
}
