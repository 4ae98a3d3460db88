namespace LanraVia.Db
{
    public class ActiveRouteProgressTab
    {
    }
}
