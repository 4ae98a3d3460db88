namespace Wj
{
    public class jM
    {
    }
}
