namespace LanraVia.Db
{
    public class TilePrepareOnMainThread
    {
    }
}
