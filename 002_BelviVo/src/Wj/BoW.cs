namespace Wj
{
    public class BoW
    {
    }
}
