namespace LanraVia.Db
{
    public delegate void DeviceListChangingDelegate();
}
