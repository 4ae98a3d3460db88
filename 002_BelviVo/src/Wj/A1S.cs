namespace Wj
{
    public class A1S
    {
    }
}
