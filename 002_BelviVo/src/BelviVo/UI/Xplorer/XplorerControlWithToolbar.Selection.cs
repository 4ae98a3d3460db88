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
        /// Shows the entry that became the default table.
        /// </summary>
        public Task LoadSelectionsUI(IMarkEx entry)
        {
            return SelectMark(entry);
        }
    }
}
