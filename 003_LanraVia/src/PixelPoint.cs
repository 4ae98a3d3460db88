namespace LanraVia
{
    public class PixelPoint
    {
    }
}
