namespace LanraVia.Maps.Projection
{
    public interface IProjection
    {
    }
}
