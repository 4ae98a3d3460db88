namespace Wj
{
    public static class Y6L
    {
    }
}
