namespace Wj
{
    public class zFP
    {
    }
}
