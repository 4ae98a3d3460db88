namespace LanraVia.Db
{
    public class PortableDeviceFile
    {
    }
}
