using System;
using Eto.Forms;
using LanraVia.Db;
using BelviVo;

namespace QvXLib
{
    /// <summary>
    /// Opens the details dialog of a map mark for editing.
    /// </summary>
    public static class MapMarkEditForm
    {
        /// <summary>
        /// Edits a mark that lives on the map only (a temporary waypoint); the dialog belongs to
        /// the main window, so the owner is not used.
        /// </summary>
        public static void EditMark(Window owner, IMarkEx mark, bool a_select, bool a_center)
        {
            QvxApp.XplorerManager.InfoDialogs.CreateDetail(mark);
        }

        /// <summary>
        /// Edits a stored mark; the callback gets the selection when the dialog closes.
        /// </summary>
        public static void EditSelectMark(Window owner, IMark mark, Action<Selection> callbackOnClose)
        {
            QvxApp.XplorerManager.InfoDialogs.CreateDetail(DbHelper.NewMarkEx(mark), callbackOnClose);
        }
    }
}
