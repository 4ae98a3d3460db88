namespace LanraVia.Gps
{
    public class GpsDeviceListEx
    {
    }
}
