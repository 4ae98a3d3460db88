namespace LanraVia
{
    public class RasterImage
    {
    }
}
