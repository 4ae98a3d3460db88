namespace LanraVia.Files
{
    public class PortableDeviceObject
    {
    }
}
