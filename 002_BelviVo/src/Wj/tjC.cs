namespace Wj
{
    public interface tjC
    {
    }
}
