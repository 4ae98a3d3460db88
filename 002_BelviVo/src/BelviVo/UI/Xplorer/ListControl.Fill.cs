/*
 * Refreshes a grid-backed list when the selection changes and handles double-clicks on its rows.
 * Depending on the data store and the selection, a refresh either reloads the whole list through
 * dus, or has the QueryCursor recache only the rows the selection affects. Whenever rows are
 * reloaded in place, _noEvents is raised and the grid's selected rows are restored afterwards.
 */
using Eto.Drawing;
using Eto.Forms;
using Newtonsoft.Json;
using LanraVia.DragDrop;
using LanraVia.Db;
using SkiaSharp;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static LanraVia.Db.UID;
using static BelviVo.UI.CommandManager;
using static LanraVia.Db.DbConsts;
using static LanraVia.Db.DbExtensions;
using static LanraVia.Db.DbHelper;


namespace BelviVo.UI.Xplorer
{
	public partial class ListControl: Panel,IDragDrop
	{
		async Task<bool> fillPart(Control control, bool keepselecteditems, LanraVia.Db.Selection selection)
		{
			if (control != _list && _treeItem != null)
			{
				// The partial fill applies only when the selection's first item is the tree item
				// itself or a direct child of it; otherwise false is returned.
				if (selection?.Count != 0 && (selection.MarkExFirstItem.IsSame(_treeItem.MarkEx) || UID.Create(selection.MarkExFirstItem).Parent.IsEqual(_treeItem.Uid)))
				{
					await Application.Instance.Invoke(async ()=> {
						_noEvents = true;

						// Selected rows are captured before dus reloads the list, so the same rows
						// can be reselected after it.
						var l = ((Grid)_list).SelectedRows.ToList(); 

						await dus(_selection,null,true);

						((Grid)_list).SelectedRows = l;

						if(_list.DataStore is QueryCursor q2 &&_selection.MarkEx.Count == 0 && _selection.MarkExFirstItem == _treeItem.MarkEx)
						{
							q2.GetItem(_selection.MarkExFirstItem);
						}

						_noEvents = false;
					});

					return true; 
				}
			}

			return false;
		}



		private async Task<bool> fill(Control control,bool keepselecteditems)
		{
			Empty();

			return await dus(_selection, null, true);
		}

		private async Task filltree(LanraVia.Db.Selection selection)
		{
			if (_list?.DataStore is QueryCursor q)
			{
				// When RDU accepts the selection, only the recached rows are reloaded. Otherwise a
				// full reload happens only if the selection's first item is the current tree item.
				if (q.RDU(selection))
				{
					_noEvents = true;

					var l = ((Grid)_list).SelectedRows.ToList();
					var rows = q.Recache(selection);
					_list.ReloadData(rows);
					((Grid)_list).SelectedRows = l;

					_noEvents = false;
				}
				else if (_treeItem.MarkEx.IsSame(selection.MarkExFirstItem))
				{
					await dus(selection, null, true);
				}
			}
			else
			{
				// A data store other than a QueryCursor always gets a full reload.
				await dus(selection, null, true);
			}
		}
		private async void DoubleClicked(object sender, GridCellMouseEventArgs e)
		{
			if (e.Item is ListPresenterGridItem item)
			{

				if (item.Mark is IMarkPoint)
				{
					// Points, map items and project items each run the show-in-map command, and
					// the return skips tree navigation.
					QvxApp.CommandManager.ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);

					return;
				}

				if (item.Mark is MapItem)
				{
					QvxApp.CommandManager.ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);

					return;
				}

				if (item.Mark is ProjectItem)
				{
					QvxApp.CommandManager.ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);

					return;
				}

				// Any other item gets a mark built under the current tree item, and the tree is
				// refreshed to that uid.
				var uid = UID.Create(DbHelper.NewMarkEx(item.Mark, _treeItem.Viewmodel, QvxApp.DatabaseFactory, _treeItem.MarkEx));

				var f = await _xplorer.TreeControl.RefreshTree(uid, null, false);
			}
		}

	}
}
