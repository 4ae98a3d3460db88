namespace Wj
{
    public class IbG
    {
    }
}
