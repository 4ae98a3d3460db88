/*
 * Handles drops onto the list. Dropped files go to the import dialogs along with the selected tree
 * node and its data type. Dropped selections are pasted into that node and then passed to the
 * command manager. A helper reloads a single list row when a selection lies in the folder being
 * shown.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using BelviVo.Import;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    public partial class ListControl : Panel, IDragDrop
    {
        #region Methods

        private async Task DropFiles(string[] files)
        {
            await ImportDialogs.ImportFiles(files, [_treeSelection.CategorieDatatype], _treeSelection);
        }

        private async Task OnDrop(Selection sourceselection, DropAction pasteaction, int insertindex)
        {
            try
            {
                // Paste runs first and reports progress to the main window; the command manager
                // call runs only if Paste did not throw.
                await CopyPasteSelections.Paste(sourceselection, _treeSelection, pasteaction, insertindex, QvxApp.MainWindow.ReportProgress);
                await QvxApp.CommandManager.PasteSelectionsAsync(sourceselection, _treeSelection, pasteaction);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being rethrown, so callers awaiting
                // OnDrop never see them.
                Helper.ShowErrorMessage(ex, false, null);
            }
        }

        private async Task<bool> ClickedOnSelectionChanged(Selection selection)
        {
            if (_list?.DataStore == null)
                return false;
            if (_list.DataStore.Count() == 0)
            {
                return false;
            }

            // Continue only if the first selected item is the shown tree item or one of its direct
            // children.
            if (!DbExtensions.IsSame(selection.MarkExFirstItem, _treeItem.MarkEx))
            {
                if (!UID.Create(selection.MarkExFirstItem).Parent.IsEqual(_treeItem.Uid))
                {
                    return false;
                }
            }

            // selection in same folder, same parent
            foreach (var item in selection)
            {
                if (_treeItem.MarkEx.Viewmodel.Equals(item.Viewmodel))
                {
                    var index = Pub(item.Mark);
                    if (index > -1)
                    {
                        // _noEvents is set during the reload so that code checking it can ignore
                        // events the reload raises.
                        _noEvents = true;
                        _list.ReloadData(index);
                        _noEvents = false;

                        return true;
                    }
                }
            }

            // Also reached when no item with a matching Viewmodel gets a row index from Pub.
            return false;
        }

        #endregion
    }
}
