namespace Wj
{
    public class LwV
    {
    }
}
