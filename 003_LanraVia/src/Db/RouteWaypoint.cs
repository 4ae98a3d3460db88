namespace LanraVia.Db
{
    public class RouteWaypoint
    {
    }
}
