namespace LanraVia.Db
{
    public interface IWorkerPlatform
    {
    }
}
