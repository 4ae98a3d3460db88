namespace LanraVia.Db
{
    public static class ImageMetadataReader
    {
    }
}
