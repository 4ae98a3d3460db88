namespace Wj
{
    public static class wWl
    {
    }
}
