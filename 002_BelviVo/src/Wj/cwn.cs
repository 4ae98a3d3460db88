namespace Wj
{
    public class cwn
    {
    }
}
