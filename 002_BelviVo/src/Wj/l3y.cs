namespace Wj
{
    public class l3y<T>
    {
    }
}
