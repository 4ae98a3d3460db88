namespace LanraVia.Db
{
    public interface CommandManagerShared
    {
    }
}
