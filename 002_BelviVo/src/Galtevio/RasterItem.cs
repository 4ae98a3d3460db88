namespace Galtevio
{
    public class RasterItem
    {
    }
}
