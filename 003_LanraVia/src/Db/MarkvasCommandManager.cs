namespace LanraVia.Db
{
    public interface MarkvasCommandManager
    {
    }
}
