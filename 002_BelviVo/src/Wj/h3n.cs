namespace Wj
{
    public interface h3n<T>
    {
    }
}
