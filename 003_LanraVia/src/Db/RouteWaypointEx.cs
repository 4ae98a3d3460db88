namespace LanraVia.Db
{
    public class RouteWaypointEx
    {
    }
}
