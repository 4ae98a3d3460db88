namespace LanraVia.Db
{
    public class WaypointEx
    {
    }
}
