namespace Wj
{
    public class xwL
    {
    }
}
