namespace LanraVia.Db
{
    public interface IPosition
    {
    }
}
