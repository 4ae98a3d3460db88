namespace Wj
{
    public class mBF
    {
    }
}
