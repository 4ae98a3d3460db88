namespace Wj
{
    public static class GpV
    {
    }
}
