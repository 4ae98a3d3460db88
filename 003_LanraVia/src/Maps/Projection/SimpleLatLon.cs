using LanraVia.Geo;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// Latitude and longitude taken as plane coordinates (x longitude, y latitude).
    /// </summary>
    public class SimpleLatLon : IMapProjection
    {
        public string Id { get; set; } = "latlon";

        public LocationArea ValidGeoArea { get; set; } = LocationArea.World;

        public void LatLon2XY(double latitude, double longitude, out double x, out double y)
        {
            x = longitude;
            y = latitude;
        }

        public Coordinate XY2LatLon(double x, double y)
        {
            return new Coordinate(y, x);
        }

        public bool IsSame(IMapProjection other)
        {
            return other is SimpleLatLon;
        }
    }
}
