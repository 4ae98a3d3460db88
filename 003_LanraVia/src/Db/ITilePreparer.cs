namespace LanraVia.Db
{
    public interface ITilePreparer
    {
    }
}
