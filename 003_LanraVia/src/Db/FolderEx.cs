namespace LanraVia.Db
{
    public class FolderEx
    {
    }
}
