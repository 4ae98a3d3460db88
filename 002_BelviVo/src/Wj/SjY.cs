namespace Wj
{
    public class SjY
    {
    }
}
