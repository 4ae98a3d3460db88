namespace LanraVia.Db
{
    public class XplorWithListView
    {
    }
}
