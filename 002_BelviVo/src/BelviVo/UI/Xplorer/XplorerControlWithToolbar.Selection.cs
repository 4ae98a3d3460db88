using System;
using System.Threading.Tasks;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar
    {
        /// <summary>
        /// The selection of the active explorer's tree; an empty selection when there is none, so
        /// callers need not test for null.
        /// </summary>
        public static Selection GetSelectedXplorerSelection()
        {
            return QvxApp.XplorerManager.ActiveInstance?.TreeControl._selection ?? new Selection();
        }

        /// <summary>
        /// Opens the tree down to the selection and shows it in the list.
        /// </summary>
        public Task ExpandToSelection(Selection selection)
        {
            return SelectInTreeAndListAsync(false, selection);
        }

        /// <summary>
        /// Lets the user choose the table for the selection, then updates the explorers.
        /// </summary>
        private async void ActiveTableCommand_Click(object sender, EventArgs e)
        {
            await SelectTable.Start(Selection);
            OnActiveTableChanged(sender, e);
        }

        /// <summary>
        /// Brings back the tree with the tables next to the list.
        /// </summary>
        private void ShowTablesCommand_Click(object sender, EventArgs e)
        {
            ToPanelsMode(XplorerPanelsMode.Normal);
        }

        /// <summary>
        /// Reads the tree and the list of the selection again.
        /// </summary>
        private async void RefreshCommand_Click(object sender, EventArgs e)
        {
            await SelectInTreeAndListAsync(false, Selection);
        }

        /// <summary>
        /// Shows the entry that became the default table.
        /// </summary>
        public Task LoadSelectionsUI(IMarkEx entry)
        {
            return SelectMark(entry);
        }
    }
}
