namespace LanraVia.Db
{
    public interface IMarkPoint
    {
    }
}
