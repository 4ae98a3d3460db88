// Replacement for IGeometryObject of GeoJSON.Net.Geometry: the geometry of a feature.
namespace GeoJSON.Net.Geometry
{
    public interface IGeometryObject
    {
    }
}
