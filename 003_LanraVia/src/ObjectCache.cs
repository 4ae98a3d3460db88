namespace LanraVia
{
    public class ObjectCache<T0,T1>
    {
    }
}
