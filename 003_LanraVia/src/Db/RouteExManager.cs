namespace LanraVia.Db
{
    public static class RouteExManager
    {
    }
}
