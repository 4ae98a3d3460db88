namespace LanraVia.Gps
{
    public interface IGpsDeviceListEx<T0,T1>
    {
    }
}
