namespace LanraVia.Db
{
    public class DbConnectionSqlite
    {
    }
}
