namespace LanraVia.Gps
{
    public interface IDevice
    {
    }
}
