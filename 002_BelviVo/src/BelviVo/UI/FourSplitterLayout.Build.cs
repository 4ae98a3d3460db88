using Eto.Forms;

namespace BelviVo.UI
{
    public partial class FourSplitterLayout
    {
        /// <summary>
        /// Left panel, the centre pair of explorer and map above the bottom panel, and the right
        /// panel, split as the saved layout says. The side and bottom panels start hidden.
        /// </summary>
        public FourSplitterLayout(MainWindowLayout layout)
        {
            var mode = layout.MultiControlPanelMode;
            _left = new MultiControlPanel(mode) { Visible = false };
            _right = new MultiControlPanel(mode) { Visible = false };
            _bottom = new MultiControlPanel(mode) { Visible = false };

            _relPositions = layout.SplitterRelativePositions != null && layout.SplitterRelativePositions.Length >= 3
                ? layout.SplitterRelativePositions
                : new double[] { 0.2, 0.5, 0.8 };

            _centerSplitter = new Splitter
            {
                Panel1 = QvxApp.XplorerManager.ControlContainer,
                Panel2 = QvxApp.MapsManager.ControlContainer
            };

            var middle = new TableLayout();
            middle.Rows.Add(new TableRow(_centerSplitter) { ScaleHeight = true });
            middle.Rows.Add(new TableRow(_bottom));

            _rightSplitter = new Splitter { Panel1 = middle, Panel2 = _right, FixedPanel = SplitterFixedPanel.Panel2 };
            _leftSplitter = new Splitter { Panel1 = _left, Panel2 = _rightSplitter, FixedPanel = SplitterFixedPanel.Panel1 };

            Content = _leftSplitter;
            SizeChanged += Resize;
        }
    }
}
