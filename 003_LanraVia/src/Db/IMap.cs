namespace LanraVia.Db
{
    public interface IMap
    {
    }
}
