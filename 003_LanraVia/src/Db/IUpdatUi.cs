namespace LanraVia.Db
{
    public interface IUpdatUi
    {
    }
}
