namespace LanraVia.Geo
{
    public class GeoCoordinate
    {
    }
}
