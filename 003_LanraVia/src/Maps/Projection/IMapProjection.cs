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
        /// Metres on the ground per projection unit at the position (east-west).
        /// </summary>
        double ResolutionAt(Coordinate position)
        {
            LatLon2XY(position.Latitude, position.Longitude, out double x, out double y);
            return Calculations.CalcDistanceMeter(XY2LatLon(x, y), XY2LatLon(x + 1, y));
        }

        /// <summary>
        /// True when both project alike; by default only the same projection object is.
        /// </summary>
        bool IsSame(IMapProjection other)
        {
            return ReferenceEquals(this, other);
        }
    }
}
