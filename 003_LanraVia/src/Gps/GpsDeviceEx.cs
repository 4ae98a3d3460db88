namespace LanraVia.Gps
{
    public class GpsDeviceEx
    {
    }
}
