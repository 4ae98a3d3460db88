namespace Wj
{
    public static class HNz
    {
    }
}
