namespace LanraVia.Db
{
    public class RouteEx
    {
    }
}
