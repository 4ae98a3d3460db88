namespace LanraVia.Maps
{
    public class Size<T>
    {
    }
}
