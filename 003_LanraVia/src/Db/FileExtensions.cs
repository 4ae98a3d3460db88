namespace LanraVia.Db
{
    public static class FileExtensions
    {
    }
}
