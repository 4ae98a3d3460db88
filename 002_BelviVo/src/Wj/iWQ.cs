namespace Wj
{
    public class iWQ
    {
    }
}
