namespace Wj
{
    public static class YpY
    {
    }
}
