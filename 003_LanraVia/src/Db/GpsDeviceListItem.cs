namespace LanraVia.Db
{
    /// <summary>
    /// The node of the explorer's tree that lists the GPS devices.
    /// </summary>
    public class GpsDeviceListItem : FolderItem
    {
    }
}
