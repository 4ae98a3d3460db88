namespace LanraVia.Db
{
    public class Connection
    {
    }
}
