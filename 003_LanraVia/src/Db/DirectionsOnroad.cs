namespace LanraVia.Db
{
    public class DirectionsOnroad
    {
    }
}
