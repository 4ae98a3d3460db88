namespace LanraVia.Maps.Projection
{
    public class GeoDatum
    {
    }
}
