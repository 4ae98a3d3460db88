/*
 * Decides whether a mark passes the "draw only selected" filter: with the toggle off every
 * non-null mark passes, with it on only marks that match a tree selection.
 */
using LanraVia.Db;
using System.Linq;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        public static bool CountsAsSelected(object item, IMarkEx markex = null)
        {
            if (Instance == null) return true;
            // item must be an IMarkEx or null, or the cast throws.
            if (Instance.IsSelectedInPm((IMarkEx)item)) return true;
            return Instance.IsSelectedInPm(markex);
        }

        bool IsSelectedInPm(IMarkEx markex)
        {
            if (markex == null) return false;
            if (!_editSelectedInPmOnly.IsChecked) return true;
            return _tree.Selection.Any(s => s.IsSame(markex));
        }
    }
}
