namespace LanraVia.Db.Style
{
    public class MarkStyleFactory<T>
    {
    }
}
