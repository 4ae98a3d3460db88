namespace Wj
{
    public class tjh
    {
    }
}
