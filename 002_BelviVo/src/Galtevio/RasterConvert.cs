namespace Galtevio
{
    public static class RasterConvert
    {
    }
}
