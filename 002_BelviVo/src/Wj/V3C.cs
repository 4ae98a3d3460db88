namespace Wj
{
    public class V3C<T>
    {
    }
}
