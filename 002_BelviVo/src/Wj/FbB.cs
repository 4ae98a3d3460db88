namespace Wj
{
    public class FbB
    {
    }
}
