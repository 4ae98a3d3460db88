namespace LanraVia.Db
{
    public static class PixelConverter
    {
    }
}
