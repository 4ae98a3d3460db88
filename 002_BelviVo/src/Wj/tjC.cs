namespace Wj
{
    public class tjC
    {
    }
}
