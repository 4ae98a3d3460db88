namespace Wj
{
    public class A1F
    {
    }
}
