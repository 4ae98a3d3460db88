namespace Wj
{
    public class F3g
    {
    }
}
