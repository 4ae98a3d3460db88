using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using System.Collections.Generic;

namespace BelviVo.UI.Xplorer
{
    /// <summary>Details page showing the photos of the selection</summary>
    public class PhotoDetailsControl : LazyTabPage, IDetails
    {
        private ReportProgressControl _status;
        private DetailsControl       _details;
        private QvxPhotos.PhotoViewerControl _photos;
        private bool _geometryChanged;

        /// <summary>
        /// Creates a photo details page, which will show the photos of the selection.
        /// </summary>
        public PhotoDetailsControl(DetailsControl parent)
        {
            Text = LanraVia.Localization.AppResources.TextDbPhoto;

            // The photo viewer fills the tab itself, so the page is not wrapped in a scroller.
            _isScrollable = false;
            this.CreateContentFunc = CreateContent;

            _details = parent;
        }

        private void Buttons_Click(Control sender)
        {
            _details.Save(true, true);
        }

        #region IDetails
        /// <summary>
        /// Toolbar commands that are currently displayed (if any).
        /// </summary>
        List<Command>  IDetails.ToolbarCommands { get { return new List<Command>(); } }
        #endregion

        #region capabilities
        internal override void LazyLoad()
        {
            base.LazyLoad();
            // Runs after base.LazyLoad so the content built by CreateContent is in place before
            // the photos are filled.
            Refresh();
        }
        #endregion

        #region Refresh

        /// <summary>
        /// Given the selection, shows its photos.
        /// </summary>
        public void Refresh()
        {
            // Until the content has been created, _status and _photos are still null, so an early
            // Refresh is a no-op; LazyLoad calls Refresh again once the content exists.
            if (NeedLazyLoad) return;
            // TextLoading is formatted with an empty argument, so any placeholder in it comes out
            // blank.
            _status.ReportProgress(string.Format(LanraVia.Localization.AppResources.TextLoading, ""), eReportStatus.Progress);
            _photos.SetPhotos(_details._selection);
            _status.ReportProgress("", eReportStatus.Done);
        }

        #endregion
        #region Changes
        /// <summary>
        /// Saves changes.
        /// </summary>
        public void SaveChanges(ref WhatsChanging what)
        {
            // There is nothing to save on this page, and an unloaded page returns without doing
            // anything.
            if (NeedLazyLoad) return;
        }

        #endregion

        Control CreateContent()
        {
            // _status is created but never added to the layout below; only _photos is placed in
            // the table.
            _status = new ReportProgressControl(false) { Width = 350 };
            _photos = new QvxPhotos.PhotoViewerControl();

            TableLayout tab = new TableLayout() { Padding = 0, Spacing = new Size(3, 6) };
            tab.Rows.Add(new TableRow(_photos));
            return tab;
        }
    }
}
