namespace Wj
{
    public class sjG
    {
    }
}
