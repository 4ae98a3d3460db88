namespace LanraVia
{
    public interface IPixel
    {
    }
}
