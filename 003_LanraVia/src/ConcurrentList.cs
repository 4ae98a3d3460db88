namespace LanraVia
{
    public class ConcurrentList<T>
    {
    }
}
