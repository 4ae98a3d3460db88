namespace Wj
{
    public static class Q1B
    {
    }
}
