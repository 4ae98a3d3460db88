using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using Application = Eto.Forms.Application;
using IControl = BelviVo.UI.IControl;

namespace BelviVo.UI.Xplorer {
    public partial class XplorerControlWithToolbar : TableLayout, IControl {
        private async void Tree_GridViewSelectionChanged(object sender, EventArgs e) {
            var item = (((TreeGridView) TreeControl._tree).SelectedItem as ListPresenterTreeItem);
            if (item != null) {
                // Children are cleared before the refresh so the item's subtree is rebuilt when it
                // is drawn again.
                item.Children.Clear();
                EtoHelper.RefreshItem(TreeControl._tree, item, true);
                await UpdateAfterNew(new Selection(item.MarkEx), true);
            }
        }

        /// <summary>
        /// Expression, property and property parameter marks are placed by selecting the parent of
        /// their own UID; all other marks select their parent with the mark itself passed along.
        /// </summary>
        protected virtual async Task UpdateAfterSelChange(IMarkEx markex) {
            if (IsDisposed) {
                // irritatingly, this event can be triggered when xplorer has been like disposed of
                return;
            }
            // make sure positioning arrow on selected item
            if (markex.Datatype == EnumsConsts.eDatatypes.eexpression || markex.Datatype == EnumsConsts.eDatatypes.eProperties || markex.Datatype == EnumsConsts.eDatatypes.ePropertyParameter) {
                UID uid = UID.Create(markex);
                UID parentuid = (UID) uid.Parent;
                if (!await TreeControl.RefreshTree(parentuid, null)) return;
            } else {
                UID uid = UID.Create(markex).Parent;
                if (!await TreeControl.RefreshTree(uid, markex)) return;
            }
            // The awaited SelectUid can finish after the control is gone, so disposal is checked
            // again before focusing the tree.
            if (IsDisposed) {
                // irritatingly, this event can be triggered when xplorer has been like disposed of
                return;
            }
            ((TreeGridView) TreeControl._tree).Focus();
        }

        // helper method, used both for early updates to user knows we're doing something
        // and when posting changes or bookmarks changes, for that matter.
        // Called without reconstructing tree or list when only local edit is done
        protected virtual async Task UpdateAfterLocalEdit(IMarkEx markex) {
            // Any exception from selecting or focusing is swallowed, so a failed local edit update
            // leaves the view as it was.
            try {
                UID uid = UID.Create(markex);
                if (markex.Datatype == EnumsConsts.eDatatypes.eexpression || markex.Datatype == EnumsConsts.eDatatypes.eProperties || markex.Datatype == EnumsConsts.eDatatypes.ePropertyParameter) {
                    UID parentuid = (UID) uid.Parent;
                    if (!await TreeControl.RefreshTree(parentuid, markex)) return;
                    ((Control) ListControl._list).Focus();
                } else {
                    if (!await TreeControl.RefreshTree(uid, null)) return;
                    ((TreeGridView) TreeControl._tree).Focus();
                }
            } catch (Exception) {
            }
        }

        protected virtual async Task UpdateAfterModeChange(Selection selection, Control control) {
            if (selection.IsNewMark) return;
            // Only when the mode change did not come from the tree itself is the local edit update
            // run, through the application's Invoke.
            if (!((TreeGridView) TreeControl._tree).Equals(control)) {
                await Application.Instance.Invoke(() => UpdateAfterLocalEdit(selection.MarkExFirstItem));
            }
        }

        /// <summary>
        /// A new mark with selectparent false is revealed through the selection path first; the
        /// list redraw below still runs unless a new mark comes from the tree with selectparent
        /// true.
        /// </summary>
        public virtual async Task UpdateAfterNew(Selection selection, bool selectparent = false) {
            // select the created/modified in Tree and List AKA TreeGrid
            if (selection.IsNewMark && selectparent == false) {
                // we can't really change selection in tree, but we can reveal correct list by clicking on markex first
                await UpdateAfterSelChange(selection.MarkExFirstItem);
            }

            // Only for a new mark raised from the tree grid with selectparent is the parent
            // selected in the tree, with the new mark passed along; every other case falls through
            // to the list redraw.
            if (selection.IsNewMark && selectparent == true && selection.Creator == SelectionCreator.RightTreeList) {
                await TreeControl.RefreshTree((UID) selection.Parent.Uid, selection.MarkExFirstItem);
            } else {
                await ListControl.hu5(selection);
            }
        }
    }
}
