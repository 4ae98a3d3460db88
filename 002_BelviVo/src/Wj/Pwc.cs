namespace Wj
{
    public class Pwc
    {
    }
}
