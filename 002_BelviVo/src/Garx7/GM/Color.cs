namespace Garx7.GM
{
    public class Color<T>
    {
    }
}
