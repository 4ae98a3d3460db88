/*
 * Shows items in a tree grid and turns what the user selects into a Selection of marks, which it
 * passes to the shared command manager and to an optional IPresenterExtra hook. A selection change
 * rebuilds Selection, and later mouse presses resend it when the command manager holds a different
 * instance. The class also handles expanding and collapsing, sort indicators on column headers,
 * sizing one column to fill the width, and a context menu rebuilt each time it opens. MarkItems
 * and MarkAllItems run on the UI thread and find rows by UID through FindItem and FindItems, which
 * search from each top-level node.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using BelviVo.UI.DragDrop;
using BelviVo.UI.Maps;
using SylaNor.Maps;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Draw;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer
{
    public partial class ListPresenter : TreeGridView
    {
        /// <summary>
        /// Passed to DragDropManager.Setup and to every UpdateCommands call as the source of the
        /// selection.
        /// </summary>
        public SelectionCreator _control;
        /// <summary>
        /// Stays null until the first selection change; SendSelection does nothing while it is
        /// null.
        /// </summary>
        public Selection Selection { private set; get; }
        /// <summary>
        /// Optional hook; every call to it is guarded by a null check.
        /// </summary>
        IPresenterExtra _extra = null;
        /// <summary>
        /// Set only when a grid action is given, and the header click handler is registered only in
        /// that case, so the handler never sees it null.
        /// </summary>
        private Action<PresenterExtensions.PresenterGridColumn> _refillGridAction;  

        /// <summary>
        /// Gives a grid with no extra hook, no drag and drop, single selection, no header sorting
        /// and no cell formatting.
        /// </summary>
        public ListPresenter(SelectionCreator values) : this(values, null,null,false,false,false)
        {
        }

        public ListPresenter(SelectionCreator values, IPresenterExtra extra, IDragDrop drag_drop, bool allow_multiple_selection, bool _allow_drop, bool _allow_drag, Action<PresenterExtensions.PresenterGridColumn> grid_action=null, EventHandler<GridCellFormatEventArgs> format_eventhandler = null)
        {
            _control = values;
            _extra = extra;

            // On Mac, the platform's cut, copy and paste commands are routed to the application's
            // own commands.
            if(this.Platform.IsMac)
            {
                this.MapPlatformCommand("cut", QvxApp.CommandManager.CutCommand);
                this.MapPlatformCommand("copy", QvxApp.CommandManager.CopyCommand);
                this.MapPlatformCommand("paste", QvxApp.CommandManager.PasteCommand);

            }
            MouseDown += ListPresenter_MouseDown;
            MouseMove += ListPresenter_MouseMove;
            CellClick += ListPresenter_CellClick;
            CellDoubleClick += ListPresenter_CellDoubleClick;
            KeyDown += ListPresenter_KeyDown;
            SizeChanged += ListPresenter_SizeChanged;

            // A refill action turns on header sorting, and the header is shown so its columns can
            // be clicked.
            if (grid_action != null)
            {
                _refillGridAction = grid_action;
                ColumnHeaderClick += ListPresenter_ColumnHeaderClick; ;
                ShowHeader = true;
            }

            if(format_eventhandler!=null)
            {
                CellFormatting += format_eventhandler;
            }

            // This placeholder entry is replaced, because ContextMenu_Opening clears the items
            // before filling them.
            ContextMenu = new ContextMenuEx
            {
                Items = { new ButtonMenuItem { Text = "select to fill space" } }
            };
            ContextMenu.Opening += ContextMenu_Opening;


            // Drag and drop is set up only when at least one direction is allowed.
            if (_allow_drop || _allow_drag)
                DragDropManager.Setup(drag_drop, this, values, _allow_drop, _allow_drag);

            AllowMultipleSelection = allow_multiple_selection;

            // Multiple selection listens to SelectionChanged and single selection to
            // SelectedItemChanged; both use one handler, which branches on AllowMultipleSelection.
            if (allow_multiple_selection)
                SelectionChanged += ListPresenter_SelectionChanged;
            else
                SelectedItemChanged += ListPresenter_SelectionChanged;
        }

        /// <summary>
        /// Only the first column whose header text matches is changed; no match does nothing.
        /// </summary>
        public void SetColumnVisible(string columnheadertext, bool visible)
        {
            var col = Columns.FirstOrDefault(c => c.HeaderText == columnheadertext);
            if (col != null)
                col.Visible = visible;
        }

        /// <summary>
        /// collapses all expanded children of the top level items
        /// </summary>
        public void CollapseTree()
        {
            // Only expanded second-level items are toggled; top-level items and deeper levels keep
            // their state.
            foreach (ListPresenterItem treeitem in DataStore as TreeGridItemCollection)
            {
                foreach (ITreeGridItem item in treeitem.Children)
                {
                    if (item.Expanded)
                        ToggleExpanded(item as TreeGridItem);
                }
            }
        }

        public void Clear()
        {
            // Replaces the data store with an empty collection and reloads so the grid redraws
            // empty.
            DataStore = new TreeGridItemCollection();
            ReloadData();
        }

        /// <summary>
        /// Index of the column that takes the leftover width; -1 turns the resizing off.
        /// </summary>
        public int FillColumn { set; get; } = -1;
        public bool SetCursorOnDoubleClick { set; get; } = false;

        private void ListPresenter_SizeChanged(object sender, EventArgs e)
        {
            if (FillColumn == -1)
                return;


            // Auto-sized columns count as 50 each. Example: width 600, column 0 auto-sized, column
            // 1 at 120, FillColumn 2 gives 50+120+20=190, so column 2 becomes 410 wide.
            int totalExceptColumn = 0;
            for (int i = 0; i < Columns.Count; i++)
            {
                if (i != FillColumn)
                {
                    if (Columns[i].AutoSize)
                        totalExceptColumn += 50;
                    else
                        totalExceptColumn += Columns[i].Width;
                }
                else
                {
                    // AutoSize is turned off on the fill column so the width set below is kept.
                    Columns[i].AutoSize = false;
                }
            }

            totalExceptColumn += 20;// 20 as a little margin for a vertical scrollbar
            Columns[FillColumn].Width = Width - totalExceptColumn;

        }


        private void ListPresenter_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void ListPresenter_CellClick(object sender, GridCellMouseEventArgs e)
        {

        }

        private void ListPresenter_ColumnHeaderClick(object sender, GridColumnEventArgs e)
        {
            // The clicked column runs SortIndicatorToggle and triggers the refill; every other column runs SortIndicatorClear.
            foreach (var item in Columns)
            {
                // The cast expects every column to be a PresenterGridColumn.
                var col_temp = (PresenterExtensions.PresenterGridColumn)item;

                if (col_temp.Equals(e.Column))
                {
                    col_temp.SortIndicatorToggle();
                    // The refill gets the clicked column after its indicator has been toggled, so
                    // it can read the new sort direction.
                    _refillGridAction(col_temp);
                }
                else
                    col_temp.SortIndicatorClear();
            }
        }

        /// <summary>
        /// Marks the column at index as sorted ascending and clears the indicator on every other
        /// column. An index out of range, or a column that is not a PresenterGridColumn, ends in an
        /// exception that is caught, and the result is null.
        /// </summary>
        public GridColumn GetColumn(int index)
        {

            GridColumn res = null;
            try
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    var col_temp = Columns[i] as PresenterExtensions.PresenterGridColumn;
                    if (i != index)
                        col_temp.SortIndicatorClear();
                    else
                        col_temp.SortIndicatorAscending();
                }
                res = Columns[index];
            }
            catch (Exception)
            {
                res = null;
            }

            return res;
        }

        private void ListPresenter_KeyDown(object sender, KeyEventArgs e)
        {
            // Insert toggles expansion of the selected item, except while a cell is being edited.
            if (e.KeyData != Keys.Insert)
                return;
            if (IsEditing)
                return;

            ToggleExpanded(SelectedItem as TreeGridItem);
            e.Handled = true;
        }

        private void ListPresenter_MouseDown(object sender, MouseEventArgs e)
        {
            // Any button other than the alternate one just resends the current selection.
            if (e.Buttons != MouseButtons.Alternate)
            {
                SendSelection();
                return;
            }

            var item = GetCellAt(e.Location)?.Item as ListPresenterItem;
            if (item == null)
                return;

            // On a right press over an item already in the selection, the selection is resent so
            // the context menu acts on all of it; any other item is selected instead, which
            // rebuilds Selection.
            if (Selection != null && Selection.Contains(item.MarkEx))
                SendSelection();
            else
                SelectedItem = item;
        }

        private void ListPresenter_CellDoubleClick(object sender, GridCellMouseEventArgs e)
        {
            // Items that can have tree children toggle their expansion and skip the rest of this
            // handler.
            var treeitem = e.Item as ListPresenterTreeItem;
            if (treeitem != null && treeitem.CanHaveTreeChildren)
            {
                ToggleExpanded(treeitem);
                return;
            }

            // The hook can consume the double click; otherwise the show-in-map command runs.
            if (_extra != null && _extra.ProcessDoubleClick())
                return;

            QvxApp.CommandManager.ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);

            if (!SetCursorOnDoubleClick)
                return;

            // The map cursor moves only when SetCursorOnDoubleClick is set and the item's mark is
            // a point.
            var point = (e.Item as ListPresenterItem)?.Mark as IMarkPoint;
            if (point == null)
                return;

            QvxApp.MapsManager.Active._mapControlQvm3.CursorLocation = point.Coordinate;
        }

        private void ListPresenter_SelectionChanged(object sender, EventArgs e)
        {
            // Built from Selection.Empty and filled from the current rows on every change.
            Selection selection = Selection.Empty;

            if (AllowMultipleSelection)
            {
                foreach (ListPresenterItem item in SelectedItems)
                {
                    // In multiple mode a row with children adds its children (or itself for a POI
                    // layer); a leaf row adds itself. Single mode always adds just the selected
                    // row.
                    if (item.Children.Count != 0)
                        AddChildrenToSelection(item, ref selection);
                    else
                        AddToSelection(item, ref selection);
                }
            }
            else
                AddToSelection(SelectedItem as ListPresenterItem, ref selection);

            Selection = selection;
            // The command manager is updated before the hook, and both get the same instance.
            QvxApp.CommandManager.UpdateCommands(Selection, this, _control);
            _extra?.ProcessSelectionChanged(Selection);
        }

        private void SendSelection()
        {
            // Skips the update when the command manager already holds this same instance, or when
            // no selection has been built yet.
            if (ReferenceEquals(Selection, QvxApp.CommandManager.Selection))
                return;
            if (Selection == null)
                return;

            QvxApp.CommandManager.UpdateCommands(Selection, this, _control);
        }

        private void AddToSelection(ListPresenterItem item, ref Selection selection)
        {
            // A null item or an item without MarkEx adds nothing.
            var mark = item?.MarkEx;
            if (mark != null)
                selection.Add(mark);
        }

        /// <summary>
        /// a poi layer is added itself, otherwise its children are added
        /// </summary>
        private void AddChildrenToSelection(ListPresenterItem item, ref Selection selection)
        {
            // A MapEx whose map item is a POI layer is added as a whole instead of through its
            // children.
            if (item.MarkEx is MapEx && (item.MarkEx.Mark as MapItem).IsPoiLayer)
            {
                AddToSelection(item, ref selection);
                return;
            }

            // Only direct children are added, not grandchildren; children without a mark are
            // skipped.
            if (item.Children != null && item.Children.Count > 0)
            {
                foreach (ListPresenterItem child in item.Children)
                    AddToSelection(child, ref selection);
            }
        }

        private void ContextMenu_Opening(object sender, EventArgs e)
        {
            try
            {
                // The menu is rebuilt on each opening: cleared, then filled by the hook, then by
                // the active map's draw manager.
                var items = ContextMenu.Items;
                items.Clear();
                var selecteditem = SelectedItem as ListPresenterItem;

                // The hook receives the current Selection before it adds its menu items.
                _extra?.ProcessSelectionChanged(Selection);
                _extra?.ContextmenuOpening(items, selecteditem);

                // The popup entries are built from the first item of the command manager's
                // selection, not from this grid's Selection.
                var mapcontrol = QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetMapForm, Array.Empty<object>());
                var drawmanager = (mapcontrol as IMapControlQvx1).DrawInMap;
                if (drawmanager != null)
                    drawmanager.ProcessPopup(items, QvxApp.CommandManager.Selection.MarkFirstItem, true, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A null item, for example when nothing is selected, is ignored.
        /// </summary>
        private void ToggleExpanded(TreeGridItem item)
        {
            if (item == null)
                return;

            SetExpanded(item, !item.Expanded);
        }

        public void SetExpanded(TreeGridItem item, bool expanded)
        {
            // When the item is already in the wanted state, only the row is refreshed.
            if (item.Expanded == expanded)
            {
                EtoHelper.RefreshItem(this, item, expanded);
                return;
            }

            // Expanded is set before OnExpanding or OnCollapsing is raised, so handlers see the
            // new state.
            item.Expanded = expanded;
            if (item.Expanded)
                OnExpanding(new TreeGridViewItemCancelEventArgs(item));
            else
                OnCollapsing(new TreeGridViewItemCancelEventArgs(item));

            EtoHelper.RefreshItem(this, item, true);
        }

        /// <summary>
        /// marks the first matching item of each mark in the selection
        /// and restores the selected item afterwards
        /// </summary>
        /// <param name="selection"></param>
        public async Task MarkItems(Selection selection)
        {
            // Runs on the UI thread through Application.Invoke; the selected item is saved first
            // and restored after all marks are applied.
            await Eto.Forms.Application.Instance.Invoke<Task>(async () =>
            {
                var selecteditem = SelectedItem;

                foreach (var mark in selection)
                {
                    // Searches expanded nodes only and gets one item per mark; a mark with no row
                    // is skipped.
                    var item = await FindItem(mark, true);
                    if (item != null)
                    {
                        // The item takes the mark from the selection, and its row is refreshed to
                        // show it.
                        item.MarkEx = mark;
                        EtoHelper.RefreshItem(this, item, false);
                    }
                }

                SelectedItem = selecteditem;
            });

        }

        /// <summary>
        /// searchs for the first item with a matching mark
        /// </summary>
        /// <param name="markex"></param>
        /// <param name="only_expanded_nodes"></param>
        /// <returns></returns>
        public async Task<ListPresenterItem> FindItem(IMarkEx markex, bool only_expanded_nodes = true)
        {
            // A null markex returns null without searching.
            ListPresenterItem item = null;
            if (markex != null)
            {
                UID uid = UID.Create(markex);
                item = await FindItemByUid(uid, only_expanded_nodes, false);
            }

            return item;
        }


        /// <summary>
        /// searchs for the first item matching the uid
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="only_expanded_nodes"></param>
        /// <param name="selected_node_first"></param>
        public async Task<ListPresenterItem> FindItemByUid(UID uid, bool only_expanded_nodes, bool selected_node_first = false)
        {
            // An invalid UID returns null before any search.
            if (!uid.IsValid)
                return null;

            List<ListPresenterItem> nodes = new List<ListPresenterItem>();

            // When asked, the selected item is searched before the top-level items; the first
            // non-null result is returned.
            if (selected_node_first && SelectedItem != null)
                nodes.Add(SelectedItem as ListPresenterItem);

            if (DataStore != null)
            {
                for (int i = 0; i < DataStore.Count; i++)
                    nodes.Add(DataStore[i] as ListPresenterItem);
            }

            foreach (var node in nodes)
            {
                // Each root is searched through PresenterExtensions.EnsureTreeItemExpanded, which
                // returns a single match or null.
                var item = await PresenterExtensions.EnsureTreeItemExpanded(node, uid, only_expanded_nodes, this);
                if (item != null)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// marks every matching item of each mark in the selection
        /// and restores the selected item afterwards
        /// </summary>
        /// <param name="selection"></param>
        public async Task MarkAllItems(Selection selection)
        {
            await Eto.Forms.Application.Instance.Invoke<Task>(async () =>
            {
                var selecteditem = SelectedItem;

                foreach (var mark in selection)
                {
                    // Null marks are skipped here before a UID is made from them.
                    if (mark == null)
                        continue;

                    UID uid = UID.Create(mark);
                    // Every root that holds the UID contributes its match, so one mark can update
                    // several rows.
                    foreach (var item in await FindItems(uid, true, false))
                    {
                        item.MarkEx = mark;
                        EtoHelper.RefreshItem(this, item, false);
                    }
                }

                SelectedItem = selecteditem;
            });


        }

        /// <summary>
        /// searchs for all items matching the uid
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="only_expanded_nodes"></param>
        /// <param name="selected_node_first"></param>
        /// <returns></returns>
        public async Task<List<ListPresenterItem>> FindItems(UID uid, bool only_expanded_nodes = true, bool selected_node_first = false)
        {
            // An invalid UID gives an empty list rather than null.
            List<ListPresenterItem> list = new List<ListPresenterItem>();

            if (!uid.IsValid)
                return list;

            List<ListPresenterItem> nodes = new List<ListPresenterItem>();

            if (selected_node_first && SelectedItem != null)
                nodes.Add(SelectedItem as ListPresenterItem);

            if (DataStore != null)
            {
                for (int i = 0; i < DataStore.Count; i++)
                    nodes.Add(DataStore[i] as ListPresenterItem);
            }

            foreach (var node in nodes)
            {
                // Each root yields at most one item. Example: three roots, two of which contain
                // the UID, give a list of two items.
                var item = await PresenterExtensions.EnsureTreeItemExpanded(node, uid, only_expanded_nodes, this);
                if (item != null)
                    list.Add(item);
            }

            return list;
        }


    }
}
