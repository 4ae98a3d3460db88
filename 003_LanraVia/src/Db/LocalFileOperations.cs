namespace LanraVia.Db
{
    public class LocalFileOperations
    {
    }
}
