namespace LanraVia.Db
{
    public class ConnectionEx
    {
    }
}
