/*
 * Gathers progress messages into the Summary text, without a control, appending each reported line
 * through HelperX.AddLine.
 */
using LanraVia;

namespace BelviVo.UI
{
    public class ReportProgressNoControl
    {
        private string _summary;

        public string Summary
        {
            get => this._summary;
            set
            {
                this._summary = value;
            }
        }

        /// <summary>
        /// Status and percent are ignored, and it always returns true.
        /// </summary>
        public bool ReportProgress(string line, eReportStatus status = default, int percent = 0)
        {
            string summary = this.Summary;
            LanraVia.HelperX.AddLine(ref summary, line);
            this.Summary = summary;
            return true;
        }
    }
}
