namespace LanraVia.Db
{
    public interface IMapControlLanravia1
    {
    }
}
