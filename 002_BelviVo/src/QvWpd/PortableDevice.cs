namespace QvWpd
{
    public class PortableDevice
    {
    }
}
