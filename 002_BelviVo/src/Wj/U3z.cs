namespace Wj
{
    public class U3z<T>
    {
    }
}
