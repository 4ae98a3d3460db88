namespace LanraVia.Db
{
    public class FolderItem
    {
    }
}
