namespace LanraVia
{
    /// <summary>
    /// Reports a message with its status and a percentage; false asks the caller to stop.
    /// </summary>
    public delegate bool ReportProgressDelegate(string message, eReportStatus status = eReportStatus.Info, int percent = 0);
}
