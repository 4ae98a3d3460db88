namespace Wj
{
    public static class KJk
    {
    }
}
