/*
 * Keeps the explorer's tree, list and details views in step with the current selection, and sets
 * the default table from the toolbar. A selection change updates the tree, then passes the
 * selection to ListControl.auK, then shows details. Setting the default table checks the toolbar
 * button and then refreshes the tree and list when the default changes.
 */
using LanraVia.Db;
using System;
using System.Threading.Tasks;
using Command = Eto.Forms.Command;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : Eto.Forms.TableLayout, IControl
    {
        private async Task SelectionChangedAsync(object control, Selection selection)
        {
            await TreeControl.ShowInTree(selection);
            await ListControl.auK(selection);
            // Details are shown only when the change came from a control other than
            // DetailsControl.
            if (control != (object)DetailsControl)
                DetailsControl.ShowDetails(selection);
        }

        private static EventHandler<EventArgs> CreateOpenHandler(Tuple<string, IMarkEx> kv)
        {
            // The handler captures kv and shows its mark each time it runs.
            return async (s, e1) => await QvxApp.XplorerManager.ShowMark(kv.Item2);
        }

        private async void SetDefaultTableAsync()
        {
            try
            {
                ActiveTableCommand.Button.Status = StatusButton.eStatus.Checked;
                IMarkEx markEx = Selection.MarkExFirstItem;
                IMarkEx defaultTable = DefaultTables.SetNewDefaultTable(markEx);
                // When the default returned differs from the selected mark, both marks go into one
                // selection so the tree and list show each.
                if (!DbExtensions.IsSame(defaultTable, markEx))
                {
                    var selection = new Selection { markEx, defaultTable };
                    await TreeControl.ShowInTree(selection);
                    await ListControl.auK(selection, null);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
