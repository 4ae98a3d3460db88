namespace LanraVia.Db
{
    public interface IUpdateAfter
    {
    }
}
