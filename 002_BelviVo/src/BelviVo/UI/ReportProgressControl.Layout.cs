using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;

namespace BelviVo.UI
{
    public partial class ReportProgressControl
    {
        /// <summary>
        /// A message line, a busy indicator and a cancel button. highlightOnError colours the
        /// background on errors; in percent mode reports carry a percentage, and startActivity
        /// keeps the indicator running in that mode.
        /// </summary>
        public ReportProgressControl(bool highlightOnError = false, bool percentmode = false, bool startActivity = false)
        {
            _highlightOnError = highlightOnError;
            _percentmode = percentmode;
            StartActivity = startActivity;
            _busyMessages = new Dictionary<int, string>();
            _background = SystemColors.Control;

            _label = new Label { Visible = false, Wrap = WrapMode.Word };
            _activity = new Spinner { Visible = false, Enabled = false };
            _cancelButton = new Button { Text = AppResources.TextCancel, Visible = false };
            _cancelButton.Click += HandleCancelButtonPress;

            Padding = 0;
            Spacing = new Size(6, 0);
            Rows.Add(new TableRow(new TableCell(_label, true), _activity, _cancelButton));
        }

        /// <summary>
        /// Keeps the busy indicator running in percent mode.
        /// </summary>
        public bool StartActivity { get; set; }

        /// <summary>
        /// The share of the work done before the first reported step; negative percentages are
        /// moved up by it.
        /// </summary>
        public int CorrectNegativePercentages { get; set; }
    }
}
