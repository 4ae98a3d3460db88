/*
 * Shows the rows of a ListPresenterTreeItem in a grid, with a filter combo, a clear button and a
 * progress status in a toolbar under it. SetTreeList sets the source item, rebuilds the columns at
 * once and loads the rows on a background task, then runs a follow-up step. Grid mouse events pass
 * the current selection to the app command manager. Checkbox cells flip their bound value and
 * report it as a toggle, and double-click or activation hands the row to the tree item's
 * ActivateRow. _list is only created by Fill, so Fill must run before ReloadColumns,
 * EnsureSelection or SetTreeList use it.
 */
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.DragDrop;
using BelviVo.UI.Controls;
using static LanraVia.Cqrs.QCommands;

namespace BelviVo.UI.Xplorer
{
    public partial class ListControl : Eto.Forms.Panel, IDragDrop
    {
        private Selection _selection { get; set; }

        internal Eto.Forms.GridView _list;
        private XplorerControlWithToolbar _xplorer;
        private ListPresenterTreeItem _treeItem;
        private Eto.Forms.TableLayout _listControl;
        private ReportProgressControl _status = new ReportProgressControl(false, false, false);
        private Eto.Forms.Panel _listPanel = new Eto.Forms.Panel();
        private Eto.Forms.ComboBox _textFilter;
        private CancellationTokenSource _loaddataCancelTokenSource;
        /// <summary>
        /// Header text of the first column that ReloadColumns adds; ColumnHeaderClick compares
        /// header text to it to spot that column.
        /// </summary>
        private string menucolumnheader = "_$#?&^!";
        /// <summary>
        /// Set by _list_CellClick when a right click lands on no item.
        /// </summary>
        private bool _emptySpaceClicked;
        /// <summary>
        /// Raised only while EnsureSelection unselects the old row.
        /// </summary>
        private bool _noEvents;
        private bool _reportSelectionChange = true;
        private Selection _defaultSelection = new Selection().DefaultForm(SelectableForm.List);
        private Selection _treeSelection;

        public ListControl(XplorerControlWithToolbar xplorer)
        {
            _xplorer = xplorer;
            _status = new ReportProgressControl(false, false, false);
            _listControl = new Eto.Forms.TableLayout();

            // ScaleHeight gives the grid panel all spare height; the toolbar row added later keeps
            // its natural size.
            _listControl.Rows.Add(new Eto.Forms.TableRow(_listPanel) { ScaleHeight = true });

            _textFilter = new Eto.Forms.ComboBox { ToolTip = "Filter Rows of Data" };

            // A blank first entry means no filter, followed by each name in Ratings.FilterRatings.
            _textFilter.Items.Add(string.Empty);
            foreach (string filtername in Ratings.FilterRatings)
                _textFilter.Items.Add(filtername);
            _textFilter.Items.Add("");

            var clearbutton = ToolbarExExtensions.CreateButton("", "Clear List Contents and Reload", Images.Eraser, null);
            clearbutton.Click += Clear;
            var toolbar = new Controls.GroupedButtonToolbar(0,
                new Eto.Forms.Label { Text = "Filter list: ", VerticalAlignment = Eto.Forms.VerticalAlignment.Top }, 
                _textFilter, 
                clearbutton, 
                null, 
                _status);
            _listControl.Rows.Add(toolbar);

            // On WPF only, the platform cut, copy and paste commands go to the app's commands, and
            // double-click goes to ActivateEvent.
            if (Platform.IsWpf)
            {
                MapPlatformCommand("Cut", QvxApp.CommandManager.CutCommand);
                MapPlatformCommand("Copy", QvxApp.CommandManager.CopyCommand);
                MapPlatformCommand("Paste", QvxApp.CommandManager.PasteCommand);
                MapPlatformCommand("MouseDoubleClick", new Eto.Forms.Command(ActivateEvent));
            }
            Content = _listControl;
        }

        void Fill()
        {
            _list = new Eto.Forms.GridView();
            _list.ShowCellBorders = true;
            UI.DragDrop.DragDropManager.Setup(this, _list, SelectionCreator.Data1, true, true);

            _list.MouseDown += _list_MouseDown;
            _list.CellClick += _list_CellClick;
            _list.CellDoubleClick += CellActivate;
            _list.SelectionChanged += OnGridSelectedItemsChanged;
            _list.CellEdited += _list_CellEdited;
            _list.ContextMenu = new ContextMenuEx();
            _list.ContextMenu.Items.Add(new Eto.Forms.ButtonMenuItem { Text = "Column" });
            _list.ColumnHeaderClick += _list_ColumnHeaderClick;
            _list.ContextMenu.Opening += CuF;

            // The new grid goes in before the old content is disposed, so the panel never holds a
            // disposed control; on the first call p is null.
            var p = _listPanel.Content;
            _listPanel.Content = _list;
            p?.Dispose();
        }

        private void _list_CellEdited(object sender, Eto.Forms.GridViewCellEventArgs e)
        {
        }

        void _list_MouseDown(object sender, Eto.Forms.MouseEventArgs e)
        {
            // A right click on a row that is not in _selection selects only that row and returns
            // without calling Changed. A right click on no item also returns. A right click on a
            // row already selected, or any other button, goes on to Changed.
            if (e.Buttons == Eto.Forms.MouseButtons.Alternate)
            {
                var cell = _list.GetCellAt(e.Location);
                var listpresenterTreeItem = (cell?.Item) as ListPresenterGridItem;
                if (listpresenterTreeItem == null)
                    return;
                if (_selection == null || _selection.FirstOrDefault(m => listpresenterTreeItem.Represents(m)) == null)
                {
                    _list.SelectedRows = new[] { cell.RowIndex };
                    return;
                }
            }
            Changed();
        }

        /// <summary>
        /// Moves the selection by forcedfocus rows and clamps the result to the data range. For
        /// example, with 5 rows: row 4 and +1 gives 4, and row 0 and -1 gives 0. With an empty
        /// store the target ends as -1.
        /// </summary>
        public void EnsureSelection(int forcedfocus)
        {
            int r = _list.SelectedRow;
            int t = r + forcedfocus;
            if (t < 0) t = 0;
            else if (t >= _list.DataStore.Count())
                t = _list.DataStore.Count()-1;
            _noEvents = true;
            _list.UnselectRow(r);
            _noEvents = false;
            _list.SelectedRow = t;
        }
        
        /// <summary>
        /// Reports nothing when there is no selection or when it is the same object as the command
        /// manager's tree selection; otherwise this control becomes the source of the command
        /// update.
        /// </summary>
        void Changed()
        {
            if (_selection == QvxApp.CommandManager.CurrentTreeSelection || _selection == null)
                return;
            QvxApp.CommandManager.UpdateCommands(_selection, this, SelectionCreator.Data1);
        }

        private void _list_CellClick(object sender, Eto.Forms.GridCellMouseEventArgs e)
        {
            try
            {
                _emptySpaceClicked = false;
                var listpresenterTreeItem = e.Item as ListPresenterGridItem;
                // A right click only records whether it hit empty space. A left click on an item
                // in a checkbox column toggles that cell.
                if (e.Buttons == Eto.Forms.MouseButtons.Alternate)
                {
                    _emptySpaceClicked = listpresenterTreeItem == null;
                }
                else if (listpresenterTreeItem != null && e.GridColumn.DataCell is Eto.Forms.CheckBoxCell)
                {
                    ToggleBool(listpresenterTreeItem, _list.Columns[e.Column].DataCell as Eto.Forms.CheckBoxCell);
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds a Selection from the marks the tree item gives for the clicked row. It stops if
        /// _selection is empty. It negates the bound value, leaving null as null, and reports the
        /// change as a toggle from the grid.
        /// </summary>
        private void ToggleBool(ListPresenterGridItem listpresenterTreeItem, Eto.Forms.CheckBoxCell checkbox)
        {
            if (listpresenterTreeItem == null || checkbox == null)
                return;
            var selection = new Selection(_treeItem.GetSelectedAsMarkex(listpresenterTreeItem.Mark));
            if (!_selection.Any())
                return;
            var t = checkbox.Binding.GetValue(listpresenterTreeItem);
            checkbox.Binding.SetValue(listpresenterTreeItem, t == null ? null : !t);
            selection.Toggled = true;
            QvxApp.CommandManager.UpdateAfterChange(selection, _list, WhatsChanging.Toggled);
        }

        /// <summary>
        /// Double-click and the WPF double-click command both pass the row to ActivateRow; here the
        /// row comes from the clicked cell, not the selection.
        /// </summary>
        private async void CellActivate(object sender, Eto.Forms.GridCellMouseEventArgs e)
        {
            var listpresenterTreeItem = e.Item as ListPresenterGridItem;
            if (listpresenterTreeItem != null)
            {
                await _treeItem.ActivateRow(listpresenterTreeItem);
            }
        }

        private async void ActivateEvent(object sender, EventArgs e)
        {
            var listpresenterTreeItem = _list.SelectedItem as ListPresenterGridItem;
            if (listpresenterTreeItem != null)
            {
                await _treeItem.ActivateRow(listpresenterTreeItem);
            }
        }
        
        /// <summary>
        /// The columns are rebuilt at once, while the rows load later; once they arrive, EuT gets
        /// selectinlist and the commands are refreshed.
        /// </summary>
        public async Task SetTreeList(ListPresenterTreeItem treeitem, IMarkEx selectinlist)
        {
            _treeItem = treeitem;

            if (_treeSelection != null)
                QvxApp.CommandManager.UpdateCommands(_treeSelection, this, SelectionCreator.Data1);

            ReloadColumns();
            ReloadData(() => { EuT(selectinlist); QvxApp.CommandManager.UpdateCommands(_treeSelection, this, SelectionCreator.Data1); });
        }

        void Empty()
        {
        }

        /// <summary>
        /// Does nothing until a tree item is set. It cancels and disposes the previous token
        /// source. The token only goes to Task.Run, so cancelling stops a load that has not
        /// started; a load already running still reaches its continuation.
        /// </summary>
        void ReloadData(Action postloadaction=null)
        {
            if (_treeItem == null)
                return;
            _loaddataCancelTokenSource?.Cancel();
            _loaddataCancelTokenSource?.Dispose();
            _loaddataCancelTokenSource = new CancellationTokenSource();
            var canceltoken = (_loaddataCancelTokenSource.Token);
            Task.Run(async () =>
            {
                await Task.Delay(35);
                return _treeItem.Rows();
            },  canceltoken)
            .ContinueWith(task =>
            {
                // A load cancelled before it started is not applied; any other finished task
                // passes its rows to ReloadData1.
                if (!task.IsCanceled)
                {
                    ReloadData1(task.Result, postloadaction);
                }
            });
        }


        /// <summary>
        /// The first column is the fixed-width menu column, and the tree item's columns follow it.
        /// </summary>
        private void ReloadColumns()
        {
            _list.Columns.Clear();
            _list.Columns.Add(new Eto.Forms.GridColumn { HeaderText = menucolumnheader, Sortable = true, AutoSize = false, Resizable = false });

            foreach (var column in _treeItem.GetColumns())
                _list.Columns.Add(column);
        }
        
        /// <summary>
        /// The mouse position is read before the header is checked, and only the menu column asks
        /// the explorer to show RemoveColumns at that point.
        /// </summary>
        private async void _list_ColumnHeaderClick(object sender, Eto.Forms.GridColumnEventArgs e)
        {
            (int x, int y) = await MousePosition();
            if (e.Column.HeaderText != menucolumnheader) return;
            _xplorer.RemoveColumns(x, y);
        }

        void ShowColumnMenu()
        {
            var cmenu = new ContextMenuEx();
            // The menu callback reloads the rows and then calls EnsureSelection(0), which selects
            // the current row again within the new data range.
            ListColumns.ColumnsContextMenu(cmenu.Items, _treeItem.Datatype, (Action)(() => ReloadData(() => EnsureSelection(0))));
            if (cmenu.Items.Count > 0)
                cmenu.ShowItems();
        }

        void SearchFilesPleaseCommand(object sender, EventArgs e)
        {
            _xplorer.CustomFindFilesControl(_selection);
            // The handler unhooks itself from Closed, so each subscription runs once.
            _list.ContextMenu.Closed -= SearchFilesPleaseCommand;
        }
        
    }
}
