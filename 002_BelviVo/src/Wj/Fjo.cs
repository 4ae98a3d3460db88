namespace Wj
{
    public class Fjo
    {
    }
}
