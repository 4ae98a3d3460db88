namespace Wj
{
    public class fwG
    {
    }
}
