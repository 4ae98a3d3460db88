namespace Wj
{
    public class V7n
    {
    }
}
