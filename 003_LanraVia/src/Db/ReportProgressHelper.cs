namespace LanraVia.Db
{
    public enum ReportProgressHelper
    {
        DummyReportProgress
    }
}
