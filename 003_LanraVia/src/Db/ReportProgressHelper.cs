namespace LanraVia.Db
{
    public static class ReportProgressHelper
    {
        /// <summary>
        /// Progress that nobody is shown.
        /// </summary>
        public static readonly ReportProgressDelegate DummyReportProgress = delegate { return true; };
    }
}
