namespace Wj
{
    public class Obo
    {
    }
}
