// Replacement for Geometry of SharpKml.Dom: the base of the KML geometries.
namespace SharpKml.Dom
{
    public abstract class Geometry : Element
    {
    }
}
