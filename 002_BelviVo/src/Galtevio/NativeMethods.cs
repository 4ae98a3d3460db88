namespace Galtevio
{
    public static class NativeMethods
    {
    }
}
