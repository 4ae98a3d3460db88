namespace LanraVia.Db
{
    public class DynamicFileOperations
    {
    }
}
