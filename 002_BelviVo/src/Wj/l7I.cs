namespace Wj
{
    public class l7I
    {
    }
}
