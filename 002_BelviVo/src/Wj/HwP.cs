namespace Wj
{
    public class HwP
    {
    }
}
