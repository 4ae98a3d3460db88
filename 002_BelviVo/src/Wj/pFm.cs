namespace Wj
{
    public static class pFm
    {
    }
}
