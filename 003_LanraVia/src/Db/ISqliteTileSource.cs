namespace LanraVia.Db
{
    public interface ISqliteTileSource
    {
    }
}
