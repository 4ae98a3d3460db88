namespace Wj
{
    public static class jjF
    {
    }
}
