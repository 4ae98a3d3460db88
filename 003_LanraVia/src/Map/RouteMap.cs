namespace LanraVia.Map
{
    public class RouteMap
    {
    }
}
