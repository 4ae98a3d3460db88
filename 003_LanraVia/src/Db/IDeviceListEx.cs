namespace LanraVia.Db
{
    public interface IDeviceListEx
    {
    }
}
