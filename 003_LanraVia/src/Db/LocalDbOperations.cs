namespace LanraVia.Db
{
    public class LocalDbOperations
    {
    }
}
