// Replacement for IPosition of GeoJSON.Net.Geometry: a position in degrees.
namespace GeoJSON.Net.Geometry
{
    public interface IPosition
    {
        double Latitude { get; }
        double Longitude { get; }
    }
}
