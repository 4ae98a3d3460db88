namespace LanraVia.Geo
{
    public interface IReportProgressControl
    {
    }
}
