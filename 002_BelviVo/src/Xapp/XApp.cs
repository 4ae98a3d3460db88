namespace Xapp
{
    public class XApp
    {
    }
}
