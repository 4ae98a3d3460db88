namespace LanraVia.Db
{
    /// <summary>
    /// The device list is being rebuilt (busy) or done; name is the device being looked at.
    /// </summary>
    public delegate void DeviceListChangingDelegate(bool busy, string name);
}
