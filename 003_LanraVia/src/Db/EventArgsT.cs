namespace LanraVia.Db
{
    public class EventArgsT<T>
    {
    }
}
