namespace Wj
{
    public interface U3z<T> : G3P
    {
    }
}
