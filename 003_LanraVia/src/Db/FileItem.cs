namespace LanraVia.Db
{
    public class FileItem
    {
    }
}
