namespace LanraVia.Db
{
    public class GpsDevice
    {
    }
}
