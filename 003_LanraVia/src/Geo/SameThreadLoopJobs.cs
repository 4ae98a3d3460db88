namespace LanraVia.Geo
{
    public class SameThreadLoopJobs<T>
    {
    }
}
