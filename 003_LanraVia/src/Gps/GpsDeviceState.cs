namespace LanraVia.Gps
{
    public enum GpsDeviceState
    {
        Running
    }
}
