namespace Wj
{
    public class h3n<T>
    {
    }
}
