namespace Wj
{
    public class RJo
    {
    }
}
