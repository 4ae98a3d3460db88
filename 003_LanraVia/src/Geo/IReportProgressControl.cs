namespace LanraVia.Geo
{
    /// <summary>
    /// A control that shows the progress of a job.
    /// </summary>
    public interface IReportProgressControl
    {
        bool ReportProgress(string message, eReportStatus status = eReportStatus.Info, int percent = 0);
    }
}
