namespace LanraVia.Maps.Projection
{
    public static class ProjectionExtensions
    {
    }
}
