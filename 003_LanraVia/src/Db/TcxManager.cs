namespace LanraVia.Db
{
    public class TcxManager
    {
    }
}
