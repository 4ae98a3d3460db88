namespace LanraVia.Db
{
    public interface IRenderTilePreparer
    {
    }
}
