namespace Galtevio
{
    public class RasterStream
    {
    }
}
