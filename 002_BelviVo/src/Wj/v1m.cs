namespace Wj
{
    public class v1m
    {
    }
}
