namespace Wj
{
    public static class xw6
    {
    }
}
