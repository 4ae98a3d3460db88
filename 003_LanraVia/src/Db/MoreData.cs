namespace LanraVia.Db
{
    public class MoreData
    {
    }
}
