namespace LanraVia.Db
{
    public class LatLong
    {
    }
}
