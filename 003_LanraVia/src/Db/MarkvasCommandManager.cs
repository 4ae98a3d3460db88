namespace LanraVia.Db
{
    public class MarkvasCommandManager
    {
    }
}
