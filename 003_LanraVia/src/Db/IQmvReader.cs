namespace LanraVia.Db
{
    public interface IQmvReader
    {
    }
}
