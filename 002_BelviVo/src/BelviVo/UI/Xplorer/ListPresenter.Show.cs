using System.Threading.Tasks;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public partial class ListPresenter
    {
        /// <summary>
        /// Selects the row of the selection's first mark, opening the nodes above it.
        /// </summary>
        public async Task ShowSelection(Selection selection)
        {
            var markex = selection?.MarkExFirstItem;
            if (markex == null)
                return;
            var item = await FindItem(markex, false);
            if (item != null)
                SelectedItem = item;
        }
    }
}
