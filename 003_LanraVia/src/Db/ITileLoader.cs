namespace LanraVia.Db
{
    public interface ITileLoader
    {
    }
}
