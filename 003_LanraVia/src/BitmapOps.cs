namespace LanraVia
{
    public static class BitmapOps
    {
    }
}
