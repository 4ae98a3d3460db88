namespace LanraVia.Db
{
    public class Waypoint
    {
    }
}
