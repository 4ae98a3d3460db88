namespace Wj
{
    public class iFS
    {
    }
}
