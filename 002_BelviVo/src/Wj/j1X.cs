namespace Wj
{
    public class j1X
    {
    }
}
