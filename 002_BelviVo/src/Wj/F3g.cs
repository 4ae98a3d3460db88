namespace Wj
{
    public interface F3g
    {
    }
}
