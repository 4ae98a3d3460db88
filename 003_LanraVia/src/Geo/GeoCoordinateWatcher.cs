namespace LanraVia.Geo
{
    public class GeoCoordinateWatcher
    {
    }
}
