namespace LanraVia.Db
{
    public interface IDbOperations
    {
    }
}
