namespace LanraVia.Db
{
    public interface IMarkPointEx
    {
    }
}
