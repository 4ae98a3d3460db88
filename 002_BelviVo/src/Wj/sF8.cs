namespace Wj
{
    public class sF8
    {
    }
}
