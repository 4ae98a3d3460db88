namespace LanraVia.Db
{
    public interface IXplorerPanel
    {
    }
}
