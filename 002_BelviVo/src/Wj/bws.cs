namespace Wj
{
    public static class bws
    {
    }
}
