namespace Galtevio
{
    public static class RasterExt
    {
    }
}
