namespace Wj
{
    public interface m3V<T> : G3P
    {
    }
}
