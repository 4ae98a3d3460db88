namespace Wj
{
    public class g77
    {
    }
}
