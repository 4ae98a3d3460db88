namespace Wj
{
    public interface g3t
    {
    }
}
