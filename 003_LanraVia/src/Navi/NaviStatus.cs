namespace LanraVia.Navi
{
    public class NaviStatus
    {
    }
}
