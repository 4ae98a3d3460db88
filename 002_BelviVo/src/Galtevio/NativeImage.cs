namespace Galtevio
{
    public static class NativeImage
    {
    }
}
