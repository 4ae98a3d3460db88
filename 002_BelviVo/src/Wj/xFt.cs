namespace Wj
{
    public class xFt
    {
    }
}
