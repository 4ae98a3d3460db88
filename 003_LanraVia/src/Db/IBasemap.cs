namespace LanraVia.Db
{
    public interface IBasemap
    {
    }
}
