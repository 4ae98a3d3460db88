namespace LanraVia.Maps.Projection
{
    public class GeoGrid
    {
    }
}
