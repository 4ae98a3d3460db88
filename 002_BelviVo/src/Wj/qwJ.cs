namespace Wj
{
    public class qwJ
    {
    }
}
