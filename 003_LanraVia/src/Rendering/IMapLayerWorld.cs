using LanraVia.Geo;

namespace LanraVia.Rendering
{
    /// <summary>
    /// A map layer drawn on the world.
    /// </summary>
    public interface IMapLayerWorld
    {
        LocationArea Boundingbox { get; }
    }
}
