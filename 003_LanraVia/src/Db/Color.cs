namespace LanraVia.Db
{
    public class Color<T>
    {
    }
}
