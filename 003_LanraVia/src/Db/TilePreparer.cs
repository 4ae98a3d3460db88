namespace LanraVia.Db
{
    public class TilePreparer
    {
    }
}
