namespace LanraVia.Db
{
    public static class FileAssist
    {
    }
}
