namespace Wj
{
    public interface LwV
    {
    }
}
