namespace Wj
{
    public class zW7
    {
    }
}
