namespace LanraVia.Db
{
    public class PixelBuffer<T>
    {
    }
}
