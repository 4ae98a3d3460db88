namespace Wj
{
    public static class C6R
    {
    }
}
