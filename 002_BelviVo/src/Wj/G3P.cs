namespace Wj
{
    public interface G3P
    {
    }
}
