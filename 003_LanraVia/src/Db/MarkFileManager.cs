namespace LanraVia.Db
{
    public class MarkFileManager
    {
    }
}
