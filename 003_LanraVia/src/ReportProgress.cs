using LanraVia.Geo;

namespace LanraVia
{
    /// <summary>
    /// Where jobs without a progress of their own report to.
    /// </summary>
    public static class ReportProgress
    {
        /// <summary>
        /// Null while no control is set.
        /// </summary>
        public static ReportProgressDelegate Progress { get; private set; }

        /// <summary>
        /// Makes the control the place jobs report to; null sets none.
        /// </summary>
        public static void SetProgress(IReportProgressControl control)
        {
            Progress = control == null ? null : control.ReportProgress;
        }
    }
}
