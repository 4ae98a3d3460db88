namespace LanraVia.Db
{
    public class Rgba<T>
    {
    }
}
