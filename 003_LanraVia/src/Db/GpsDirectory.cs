namespace LanraVia.Db
{
    public class GpsDirectory
    {
    }
}
