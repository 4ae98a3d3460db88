namespace Wj
{
    public class J19<T>
    {
    }
}
