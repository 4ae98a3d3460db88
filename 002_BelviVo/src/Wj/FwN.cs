namespace Wj
{
    public class FwN
    {
    }
}
