namespace Wj
{
    public class DjL
    {
    }
}
