namespace LanraVia.Db
{
    public interface IDetailsPage
    {
    }
}
