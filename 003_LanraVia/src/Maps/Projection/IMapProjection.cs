namespace LanraVia.Maps.Projection
{
    public interface IMapProjection
    {
    }
}
