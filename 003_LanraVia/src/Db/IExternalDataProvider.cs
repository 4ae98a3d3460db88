namespace LanraVia.Db
{
    public interface IExternalDataProvider
    {
    }
}
