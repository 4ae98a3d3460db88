namespace LanraVia.Rendering
{
    public interface IMapLayerWorld
    {
    }
}
