/*
 * Shows the selection held by the shared details control as a lazily built tab with a status line
 * and a drawings toolbox. The tab's content is built only on first load through CreateContentFunc.
 * Refresh then points the toolbox at the current selection and reports either a joined summary of
 * all selected items or the first item's summary.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public class DrawingDetailsControl : LazyTabPage, IDetails
    {
        private ReportProgressControl _status;
        private DetailsControl _details;
        private DrawingsToolbox _toolbox;
        private bool _geometryChanged;

        public DrawingDetailsControl(DetailsControl details)
        {
            _isScrollable = true;
            Text = AppResources.TextDbDrawing;
            CreateContentFunc = ()=>CreateContent();
            _details = details;
        }

        List<Command> IDetails.ToolbarCommands => new List<Command>();

        internal override void LazyLoad()
        {
            base.LazyLoad();
            // The content now exists, so the first display is filled at once.
            Refresh();
        }

        public void Refresh()
        { 
            // _status and _toolbox are assigned only in CreateContent, so the method exits until
            // the lazy load has run.
            if (NeedLazyLoad)
                return;
            _toolbox.Switch(_details._selection);
            
            var selection = _details._selection;
            // Two or more items get one combined summary, and a single item uses MarkFirstItem's
            // summary.
            if (selection.Count > 1)
                _status.ReportProgress(selection.JoinedSummary(), eReportStatus.Statistic, 0);
            else
                _status.ReportProgress(selection.MarkFirstItem.Summary, eReportStatus.Statistic, 0);
        }
        
        public void SaveChanges(ref WhatsChanging change)
        {
            // Nothing on this tab is saved, and change is left as passed in.
            return;
        }

        private Control CreateContent()
        {
            _status = new ReportProgressControl(false, false, false) {Width = 350};
            _toolbox = new DrawingsToolbox();

            TableLayout layout = new TableLayout
            {
                Padding = 0,
                Spacing = new Size(3, 6)
            };

            layout.Rows.Add(new TableRow(_status));
            // The expander is built once from the selection at creation time, and later selections
            // reach the toolbox through Switch in Refresh.
            layout.Rows.Add(_toolbox.GarminDrawingExpanderNew(_details._selection.MarkExFirstItem));

            return layout;
        }
    }
}
