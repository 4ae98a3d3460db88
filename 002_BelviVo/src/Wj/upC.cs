namespace Wj
{
    public class upC<T0,T1>
    {
    }
}
