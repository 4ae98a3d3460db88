namespace LanraVia.Db
{
    public class FolderSymbolSet
    {
    }
}
