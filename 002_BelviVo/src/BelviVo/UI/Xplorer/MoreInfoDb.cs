/*
 * Shows database details for the selection held by a DetailsControl: a read-only checkbox, a
 * show-on-disc link and a warning label. Refresh copies the selected files' state into these
 * controls. Ticking the checkbox forces the selection writable, sets _readonlyChanged and asks the
 * details control to save. SaveChanges then writes the checkbox value to each selected item, but
 * only while that flag is set.
 */
using System.Linq;

using Eto.Forms;
using Eto.Drawing;

using LanraVia.Db;
using LanraVia.Localization;
using QvLoc.Resources;


namespace BelviVo.UI.Xplorer
{
    public class MoreInfoDb : MoreInfoNone
    {
        private LinkButton _btnShowOnDisc;
        private LabelCheckbox _chkReadonly;
        private DetailsControl _details;
        private Label _error;
        /// <summary>
        /// Set only by the checkbox handler and cleared once SaveChanges has applied it, so saves
        /// that never touched the checkbox leave file attributes alone.
        /// </summary>
        private bool _readonlyChanged = false;

        public MoreInfoDb(DetailsControl details)
        {
            _details = details;

            _chkReadonly = new LabelCheckbox(Resources7.r3012);
            _chkReadonly.OnNewValue += (c) => { _details._selection.ForceWritable = true; _readonlyChanged = true; _details.Save(true, true); };

            _btnShowOnDisc = new LinkButton { Text = AppResources.TextShowOnDisc };
            _btnShowOnDisc.Click += (_, __) =>
            {
                // Takes the first marked item even when several are selected; Refresh enables this
                // link only while IsSingleDatabase holds.
                var path = ((_details._selection.MarkExFirstItem.Mark as FileItem)).Source;

                QvxApp.CommandManager.ShowOnDisc(path);
            };

            _error = new Label();

            var tl = new TableLayout { Padding = new Padding(0, 0, 0, 12), Spacing = new Size(3, 3) };
            tl.Rows.Add(_chkReadonly);
            tl.Rows.Add(_btnShowOnDisc);
            tl.Rows.Add(_error);
            this.Content = tl;
        }

        public override void Refresh()
        {
            _btnShowOnDisc.Enabled = _details._selection.IsSingleDatabase;

            // Distinct over the per-file read-only flags leaves one entry when all files agree and
            // both values when they differ.
            var readonlies = _details._selection.Select(a => QvxApp.FileOperations.IsReadonly((a.Mark as FileItem).Source)).Distinct().ToList();

            _chkReadonly.SetValue(readonlies);

            if (_details._selection.DestViewmodel == null)
            {
                _error.Text = string.Empty;
                return;
            }

            if (_details._selection.DestViewmodel.CantUse)
            {
                _error.Text = QvLoc.Resources.Resources6.warning1194 + _details._selection.DestViewmodel.CantUseReason;
                return;
            }

            _error.Text = string.Empty;
        }

        public override void SaveChanges(ref WhatsChanging whatsChanging)
        {
            if (!_readonlyChanged)
                return;

            foreach (FileEx m in _details._selection)
            {
                var value = _chkReadonly.Value.Value;
                m.SetReadonly(value);
            }

            _readonlyChanged = false;
        }
    }
}
