using System;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The small helpers the list's code calls.
    /// </summary>
    public partial class ListControl
    {
        /// <summary>
        /// Shows the rows of the tree node again and selects the selection's first mark in them.
        /// </summary>
        private Task<bool> dus(Selection selection, Control control = null, bool keepselecteditems = false)
        {
            _selection = selection;
            ReloadData(() => EuT(selection?.MarkExFirstItem));
            return Task.FromResult(true);
        }

        private static void DkWF(GridView list, int row) => list.SelectRow(row);

        private static void Jkg8(GridView list, int row) => list.ScrollToRow(row);

        /// <summary>
        /// A drop is taken as asked for where the list's table may be written, else refused.
        /// </summary>
        private static DropAction kkg9(Selection source, Selection destination, DropAction action)
        {
            if (source == null || destination == null || !destination.IsWritable)
                return DropAction.None;
            return action;
        }

        /// <summary>
        /// The selection the map's commands in the menu work on.
        /// </summary>
        private Selection MapSelection() => _selection ?? _treeSelection;

        private void ListClosed(object sender, EventArgs e)
        {
            _emptySpaceClicked = false;
            _list.ContextMenu.Closed -= ListClosed;
        }

        private static void RunOnUiThread(Action action) => Application.Instance.AsyncInvoke(action);

        private static void RunOnUiThread(Func<Task> action) => Application.Instance.AsyncInvoke(async () => await action());

        /// <summary>
        /// The clear button empties the text filter, which shows all rows again.
        /// </summary>
        private void Clear(object sender, EventArgs e)
        {
            _textFilter.Text = "";
        }
    }
}
