namespace QvWpd
{
    public class PortableDeviceFolder
    {
    }
}
