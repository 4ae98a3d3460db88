namespace LanraVia.Db
{
    public class CommandManagerShared
    {
    }
}
