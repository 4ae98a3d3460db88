namespace LanraVia.Gps
{
    public class GpsDeviceLimits
    {
    }
}
