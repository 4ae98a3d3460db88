namespace LanraVia.Db
{
    public static class ImageWrapper
    {
    }
}
