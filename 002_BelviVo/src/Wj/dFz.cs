namespace Wj
{
    public static class dFz
    {
    }
}
