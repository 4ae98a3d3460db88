using LanraVia.Geo;
using LanraVia.Maps.Projection;

namespace LanraVia.Db
{
    /// <summary>
    /// The projection of a picture that is not calibrated: its pixels are taken as they are
    /// (x as longitude, y as latitude).
    /// </summary>
    public class Trivial : IMapProjection
    {
        public string Id { get; set; } = "trivial";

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
            return other is Trivial;
        }
    }
}
