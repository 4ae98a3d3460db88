namespace LanraVia.Helper
{
    public class DbWaypointMark
    {
    }
}
