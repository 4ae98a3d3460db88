/*
 * Gives a folder selection one show-on-disc link, which opens the source path of the first
 * selected folder.
 */
using Eto.Forms;
using Eto.Drawing;

using LanraVia.Db;
using LanraVia.Localization;
using QvLoc.Resources;

namespace BelviVo.UI.Xplorer
{
    public class MoreInfoFolders : MoreInfoNone
    {
        private LinkButton _btnShowOnDisc;
        private DetailsControl _details;

        public MoreInfoFolders(DetailsControl details)
        {
            _details = details;

            _btnShowOnDisc = new LinkButton { Text = AppResources.TextShowOnDisc };
            _btnShowOnDisc.Click += (_, __) =>
            {
                var path = ((_details._selection.MarkExFirstItem.Mark as FileItem) as FolderItem).Source;

                QvxApp.CommandManager.ShowOnDisc(path);
            };

            var tl = new TableLayout { Padding = new Padding(0, 0, 0, 12), Spacing = new Size(3, 3) };
            tl.Rows.Add(_btnShowOnDisc);

            this.Content = tl;
        }

        public override void Refresh()
        {
            // Clicks are possible only while IsSingleFolder holds, and the click handler relies on
            // this because it looks at the first selected item only.
            _btnShowOnDisc.Enabled = _details._selection.IsSingleFolder;
        }
    }
}
