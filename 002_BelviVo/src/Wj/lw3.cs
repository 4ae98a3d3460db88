namespace Wj
{
    public class lw3
    {
    }
}
