namespace LanraVia.Db
{
    public delegate void DeviceListChangedDelegate();
}
