namespace QvWpd
{
    public class PortableDeviceFile : PortableDeviceObject
    {
    }
}
