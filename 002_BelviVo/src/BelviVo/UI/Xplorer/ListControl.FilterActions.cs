using System;
using System.Linq.Expressions;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.DragDrop;
using LanraVia.Db;

using Command = Eto.Forms.Command;
using Control = Eto.Forms.Control;

namespace BelviVo.UI.Xplorer
{
    // A slim usercontrol containing a grid (the list) and various controls to filter the list.
    public partial class ListControl : Panel, IDragDrop
    {
        async void FilterLevelUp()
        {
            LanraVia.Db.Selection parent = _selection.Parent;
            // Only an ancestor selection with at least one item is selected; an empty parent, such
            // as above the root, leaves the current selection unchanged.
            if (parent.Count > 0)
            {
                // Async void, so exceptions from SelectItem are not returned to the caller.
                await QvxApp.XplorerManager.ShowMark(parent.MarkExFirstItem);
            }
        }
        async void FilterCalculate()
        {
            ReloadData();
        }
    }
}
