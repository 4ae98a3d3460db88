namespace Wj
{
    public class Bo3
    {
    }
}
