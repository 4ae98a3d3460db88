namespace Wj
{
    public class r7F
    {
    }
}
