namespace LanraVia.Db
{
    public class GpsDeviceListItem
    {
    }
}
