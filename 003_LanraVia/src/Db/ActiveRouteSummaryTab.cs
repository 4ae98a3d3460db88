namespace LanraVia.Db
{
    public class ActiveRouteSummaryTab
    {
    }
}
