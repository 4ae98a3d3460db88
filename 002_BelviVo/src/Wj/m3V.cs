namespace Wj
{
    public class m3V<T>
    {
    }
}
