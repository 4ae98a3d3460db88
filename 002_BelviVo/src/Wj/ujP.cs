namespace Wj
{
    public class ujP
    {
    }
}
