namespace LanraVia.Db
{
    public class RouteTilePreparer
    {
    }
}
