namespace Wj
{
    public static class NativeStreamApi
    {
    }
}
