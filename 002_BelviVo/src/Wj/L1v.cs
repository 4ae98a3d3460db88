namespace Wj
{
    public static class L1v
    {
    }
}
