namespace Wj
{
    public static class vH
    {
    }
}
