using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public interface IPresenterExtra
    {
        /// <summary>
        /// Return true when item could be processed
        /// </summary>
        bool ProcessDoubleClick();

        /// <summary>
        /// Returning false lets the presenter go on with its own handling.
        /// </summary>
        Task<bool> ProcessSelectionChanged(Selection selection);

        void ContextmenuOpening(MenuItemCollection contextmenu, ListPresenterItem item);
        void GotFocus();
    }
}
