namespace Wj
{
    public class x1p
    {
    }
}
