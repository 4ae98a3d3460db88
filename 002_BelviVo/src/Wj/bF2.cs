namespace Wj
{
    public class bF2
    {
    }
}
