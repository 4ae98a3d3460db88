namespace Wj
{
    public class IFu
    {
    }
}
