namespace Wj
{
    public class ojS
    {
    }
}
