namespace LanraVia.Db
{
    public class ActiveRouteSetupTab
    {
    }
}
