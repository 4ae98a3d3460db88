namespace LanraVia.Db
{
    public interface IAllowedWorker
    {
    }
}
