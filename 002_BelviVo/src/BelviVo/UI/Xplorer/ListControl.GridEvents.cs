/*
 * Responds to grid and filter events in the list. A selection change rebuilds the shared selection
 * from the chosen rows, shows their details and may refresh the commands. A header click opens the
 * column menu or re-sorts the list, and a filter edit sets the query filter; both then reload the
 * data.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using System;
using System.Linq;
using static BelviVo.QvxApp;
using static UI.UX;
using static Xapp.XApp;
using static LanraVia.Shared;
using LanraVia.Db;
using LanraVia.DragDrop;

namespace BelviVo.UI.Xplorer
{
    public partial class ListControl : Panel, IDragDrop
    {
        private async void OnGridSelectedItemsChanged(object sender, EventArgs e)
        {
            // While _noEvents is set, the selection and details are left as they are.
            if (_noEvents)
            {
                return;
            }
            // A fresh selection replaces the old one before the rows are read.
            _selection = new Selection();
            try
            {
                foreach (var obj in _list.SelectedItems.ToList())
                {
                    // Rows of any other type make the cast throw, and the catch below ends the
                    // handler before details are shown.
                    var o = (ListPresenterGridItem)obj;
                    if (o != null)
                    {
                        _selection.Add(_treeItem.GetSelectedAsMarkex(o.Mark));
                    }
                }
                await _xplorer.DetailsControl.ShowDetails(_selection, null);
                if (_reportSelectionChange)
                {
                    QvxApp.CommandManager.UpdateCommands(_selection, _list, SelectionCreator.Select);
                }
            }
            catch (Exception)
            {
                // this gets called while deleteting
            }
        }
        private async void OnGridColumnHeaderClick(object sender, GridColumnEventArgs e)
        {
            // The menu column opens the column menu and leaves the sort order unchanged.
            if (e.Column.HeaderText == menucolumnheader)
            {
                ShowColumnMenu();
                return;
            }
            _treeItem.SetSortColumn(e.Column as PresenterExtensions.PresenterGridColumn);
            ReloadData(null);
        }
        private async void OnTextFilterChanged(object sender, EventArgs e)
        {
            // When the text matches the first entry of the filter list, the query filter is
            // cleared.
            if (_textFilter.Items[0].Text == _textFilter.Text)
            {
                _treeItem.QueryFilter = "";
                ReloadData(null);
                return;
            }
            if (Ratings.IsRatingFilter(_textFilter.Text, out var op, out var sRating))
            {
                _treeItem.QueryFilter = _textFilter.Text;
                ReloadData(null);
                return;
            }
            if (string.IsNullOrEmpty(_textFilter.Text))
            {
                _treeItem.QueryFilter = _textFilter.Text;
                ReloadData(null);
                return;
            }
            _treeItem.QueryFilter = _textFilter.Text;
            ReloadData(null);
        }
    }
}
