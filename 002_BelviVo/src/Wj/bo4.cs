namespace Wj
{
    public class bo4
    {
    }
}
