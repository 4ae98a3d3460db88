namespace LanraVia.Maps.Projection
{
    public class SimpleLatLon
    {
    }
}
