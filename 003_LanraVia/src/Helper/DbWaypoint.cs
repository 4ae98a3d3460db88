namespace LanraVia.Helper
{
    public class DbWaypoint
    {
    }
}
