/*
 * Lists the kinds of drawing entity in the current selection as one line of text, rebuilt on every
 * Refresh.
 */
using System.Linq;

using Eto.Forms;
using Eto.Drawing;

using LanraVia.Db;
using LanraVia.Localization;
using QvLoc.Resources;

namespace BelviVo.UI.Xplorer
{
    public class MoreInfoDrawingEntities : MoreInfoNone
    {
        private Label _label;
        private DetailsControl _details;

        public MoreInfoDrawingEntities(DetailsControl details)
        {
            _details = details;
            _label = new Label();

            var tl = new TableLayout { Padding = new Padding(0, 0, 0, 12), Spacing = new Size(3, 3) };
            tl.Rows.Add(_label);
            this.Content = tl;
        }

        public override void Refresh()
        {
            // Each entity type appears once, in first-seen order, joined by the localized
            // separator resource.
            _label.Text = string.Join(Resources6.t8200, _details._selection.Select(a => (a.Mark as DrawingEntity).EntityType).Distinct().ToList());
        }
    }
}
