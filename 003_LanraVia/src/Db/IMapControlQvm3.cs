namespace LanraVia.Db
{
    public interface IMapControlQvm3
    {
    }
}
