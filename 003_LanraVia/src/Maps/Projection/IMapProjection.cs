using LanraVia.Geo;

namespace LanraVia.Maps.Projection
{
    public interface IMapProjection
    {
        string Id { get; set; }

        LocationArea ValidGeoArea { get; set; }

        void LatLon2XY(double latitude, double longitude, out double x, out double y);

        Coordinate XY2LatLon(double x, double y);
    }
}
