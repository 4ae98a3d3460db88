namespace Wj
{
    public enum iFS
    {
        Float = 5
    }
}
