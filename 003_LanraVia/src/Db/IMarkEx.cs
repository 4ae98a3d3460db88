namespace LanraVia.Db
{
    public interface IMarkEx
    {
    }
}
