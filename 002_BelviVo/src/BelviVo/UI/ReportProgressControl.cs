/*
 * Shows the progress of a work unit as a label, an activity control and a cancel button, and keeps
 * the user's cancel request. ReportProgress runs its UI changes through
 * Application.Instance.Invoke, adds a time estimate in percent mode, and appends each message to
 * Summary; its return value tells the caller whether to go on. ReportCancel sets the pending flag
 * after asking the user, and Restart clears it for the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Localization;

namespace BelviVo.UI
{
    public partial class ReportProgressControl : TableLayout, IReportProgressControl
    {
        private Label _label;
        private Control _activity;
        private Button _cancelButton;
        private bool _highlightOnError = false; // background color
        private Color _background;
        private bool _percentmode = false;

        private bool _cancelPending = false;
        private DateTime _startTime;

        // all messages of this work unit
        private string _summary;
        private int busycount;
        private Dictionary<int, string> _busyMessages;
        private DialogEx _modalDialog;

        public string Summary { get { return _summary; }  set { _summary = value; } }

        public bool IsRunning { get { return _activity.Enabled; } }
        public bool WasCancelled { get { return _cancelPending; } }

        // Asks whether to cancel and returns true if cancelled or not running
        public bool ReportCancel()
        {
            // When not running, it returns true without asking, so an idle control counts as
            // cancelled.
            if (!IsRunning) return true;

            // Kept so that answering No after an earlier Yes clears the "Cancelling..." text.
            bool wasPending = _cancelPending;
            _cancelPending = MessageBox.Show("Cancel this service?", MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.Default) == DialogResult.Yes;

            if (_cancelPending)
                ReportProgress("Cancelling...");
            else if (wasPending)
                ReportProgress("");

            return _cancelPending;
        }

        public void Restart()
        {
            _cancelPending = false;
        }


        private void Wait(string message)
        {
            var t = new ReportProgressControl(false, false, false);
            t.ReportProgress(message, eReportStatus.Progress);

            Panel p = new Panel();
            p.Content = StandardLayouts.VerticalMargin(t, null, new Padding(12));
            _modalDialog = new DialogEx("", AppResources.TextPleaseWait, p, "");
            _modalDialog.OnlyCloseButton();
            // Not awaited, so Wait returns while the dialog is still open; the dialog is kept in
            // _modalDialog.
            _modalDialog.ShowModalAsync();
        }



        // Sends a progress report
        public bool ReportProgress(string message, eReportStatus status = eReportStatus.Info, int percent = 0)
        {
            Application.Instance.Invoke(delegate
            {
                _label.Text = message;
                
                    _label.Visible = !string.IsNullOrEmpty(message); // hide completely if empty to prevent vertical jumping

                // Activity and cancel button appear only when the status carries the Progress
                // flag.
                _activity.Visible = _cancelButton.Visible = status.HasFlag(eReportStatus.Progress);


                if (_startTime == default && _percentmode && percent > 0)
                    _startTime = DateTime.Now;

                var divisor = StartActivity || !_percentmode ? 100 - CorrectNegativePercentages : 100;
                var i = percent < 0 ? (percent + CorrectNegativePercentages) : percent;

                // Remaining time is elapsed × (divisor − i) / max(5, i) + 15; with 30 s elapsed, i
                // = 25 and divisor 100 this gives 30 × 75 / 25 + 15 = 105 seconds. The floor of 5
                // keeps tiny percentages from inflating the estimate.
                if ((i > 0) && (_startTime != default))
                _label.Text +=   " (about " + Units.ToStringDuration((DateTime.Now - _startTime).TotalSeconds * (divisor - i) / Math.Max(5,i) + 15) + " seconds)"; // (+15) puffer
                
                _activity.Enabled = StartActivity || !_percentmode;
                if (_percentmode) // special: whren we have 100% percentage, normal colors, otherwise red color
                    _background = percent >= 100 ? Colors.Transparent : _highlightOnError && status == eReportStatus.Error ? Colors.MistyRose : SystemColors.Control;

                // Once cancel is pending the button is disabled, so the user is not asked again.
                _cancelButton.Enabled = !_cancelPending;
            });

            // Runs on the calling thread, outside the Invoke block.
            HelperX.AddToString(ref _summary, "\r\n", message); // Summary adds Linefeed before each work unit

            // False tells the caller to stop its work.
            return !_cancelPending;
        }

        private void HandleCancelButtonPress(object sender, EventArgs e)
        {
            ReportCancel();
        }
    }
}
