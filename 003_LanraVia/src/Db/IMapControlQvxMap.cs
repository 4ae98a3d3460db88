namespace LanraVia.Db
{
    public interface IMapControlQvxMap
    {
    }
}
