namespace LanraVia.Xml
{
    public class GpxManager
    {
    }
}
