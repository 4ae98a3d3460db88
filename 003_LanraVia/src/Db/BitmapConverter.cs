namespace LanraVia.Db
{
    public static class BitmapConverter
    {
    }
}
