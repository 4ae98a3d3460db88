namespace LanraVia.Db
{
    public class DbConnector
    {
    }
}
