/*
 * Shows the deleted items in a modal dialog and lets the user restore them, delete them
 * permanently or empty the whole trash through context menu commands. Search builds a
 * MultiSearchControl for deleted items with this object as its presenter extra, creates the three
 * commands and then shows the dialog. The handlers below read the command fields, so
 * CreateCommands runs before the dialog is shown. Selection changes from the list update
 * _selection and enable restore and delete, and a finished search enables empty trash only when
 * there are results. Each command reports progress on the search control's status, runs its work
 * off the UI thread and then reruns the search to refresh the list.
 */
using System;
using System.Linq;
using Eto.Forms;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using BelviVo.Search;
using LanraVia.Localization;
using LanraVia.Files;
using LanraVia.Search;
using Keys = Eto.Forms.Keys;
using BelviVo.Settings;
using LanraVia.Portal;
using Eto;
using Eto.Drawing;
using BelviVo.UI;
using Size = Eto.Drawing.Size;

namespace BelviVo.UI.Xplorer
{
	public class Trashbin : IPresenterExtra
	{
		/// <summary>
		/// Search control that holds the result list and status bar. Search sets it and every
		/// command handler uses it.
		/// </summary>
		private MultiSearchControl _search;

		private Command _restoreCommand;
		private Command _deleteCommand;
		private Command _emptyTrashCommand;
		/// <summary>
		/// Last selection reported by the list. It stays null until ProcessSelectionChanged is
		/// first called.
		/// </summary>
		private Selection _selection;

		#region Trash search
		public async Task Search()
		{
			SearchParameter parameter = SearchParameter.DeletedItems;

			_search = new MultiSearchControl(parameter, false, null, this, null, null);
			_search.OnSearchFinished += _search_OnSearchFinished;

			CreateCommands();

			DialogEx dlg = new DialogEx(AppResources.TextTrashbin, parameter.Hint, _search, AppResources.CloseButton);
			dlg.Size = new Size(500, 400);
			dlg.OnlyCloseButton();
			dlg.AbortButton.Text = AppResources.CloseButton;
			dlg.Closing += delegate { };
			await dlg.ShowModalAsync();
		}
		#endregion

		#region Commands
		async void UncommandRestore(object sender, EventArgs e)
		{
			_search._status.ReportProgress(AppResources.TextRestore + " " + _selection.ToString(), eReportStatus.Start, 0);

			try
			{
				// Restore runs on a worker thread so the dialog stays responsive. The list is then
				// refreshed, and each restored mark is passed to the command manager one at a time
				// as its own selection.
				await Task.Run(delegate { _selection.Restore(); });
				_search.PerformSearchButtonClick();

				foreach (IMarkEx mark in _selection)
					await QvxApp.CommandManager.UpdateAfterNew(new Selection(mark), false);
			}
			catch (Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
			}

			_search._status.ReportProgress("", eReportStatus.Finished, 0);
		}

		async void UncommandDelete(object sender, EventArgs e)
		{
			// Cancel returns before any progress is reported or the control is disabled.
			if (!Helper.MessageBoxShowOkCancel(AppResources.TextDelete + " " + _selection.ToString(), null, MessageBoxDefaultButton.OK)) return;

			_search._status.ReportProgress(AppResources.TextDelete + " " + _selection.ToString(), eReportStatus.Start, 0);
			// The control is disabled while deleting. The finally block enables it again even when
			// the delete throws.
			_search.Enabled = false;

			try
			{
				await DeleteSelection(_selection);
				_search.Enabled = true;
				_search.PerformSearchButtonClick();
			}
			catch (Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
			}
			finally
			{
				_search.Enabled = true;
				_search._status.ReportProgress("", eReportStatus.Finished, 0);
			}
		}

		async void UncommandEmptyTrash(object sender, EventArgs e)
		{
			// Empty trash acts on every mark in the current results, not on the selection. With 12
			// results, the confirmation shows 12.
			var sel = new Selection(_search._results.Marks);

			if (sel == null) return;
			if (!Helper.MessageBoxShowOkCancel(String.Format(LanraVia.Localization.AppResources.MessageConfirmPermanentDelete, sel.Count), null, MessageBoxDefaultButton.OK)) return;

			_search._status.ReportProgress(AppResources.TextDelete + " " + sel.ToString(), eReportStatus.Start, 0);
			_search.Enabled = false;

			try
			{
				await DeleteSelection(sel);
				_search.Enabled = true;
				_search.PerformSearchButtonClick();
			}
			catch (Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
			}
			finally
			{
				_search.Enabled = true;
				_search._status.ReportProgress("", eReportStatus.Finished, 0);
			}
		}

		private void CreateCommands()
		{
			_restoreCommand = new Command(UncommandRestore);
			_restoreCommand.MenuText = AppResources.TextRestore;
			_restoreCommand.Enabled = false;

			_deleteCommand = new Command(UncommandDelete);
			_deleteCommand.MenuText = AppResources.TextDelete;
			_deleteCommand.Enabled = false;

			_emptyTrashCommand = new Command(UncommandEmptyTrash);
			_emptyTrashCommand.MenuText = AppResources.TextEmptyTrash;
			_emptyTrashCommand.Enabled = false;
		}
		#endregion

		#region IPresenterExtra
		void _search_OnSearchFinished(object sender, SearchResults results)
		{
			// Null results count as empty, so the command stays disabled.
			_emptyTrashCommand.Enabled = results != null && results.HasResult;
		}

		void IPresenterExtra.ContextmenuOpening(MenuItemCollection ms, ListPresenterItem item)
		{
			// The default menu is cleared and replaced by restore, delete, a separator and empty
			// trash.
			ms.Clear();
			ms.Add(_restoreCommand.CreateMenuItem());
			ms.Add(_deleteCommand.CreateMenuItem());
			ms.Add(new SeparatorMenuItem());
			ms.Add(_emptyTrashCommand.CreateMenuItem());
		}

		async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
		{
			_selection = selection;

			// Restore and delete share one state: both are enabled exactly when something is
			// selected.
			_restoreCommand.Enabled = !_selection.IsEmpty;
			_deleteCommand.Enabled = _restoreCommand.Enabled;

			return true;
		}

		bool IPresenterExtra.ProcessDoubleClick()
		{
			return true;
		}

		void IPresenterExtra.GotFocus()
		{
		}
		#endregion

		#region Trash bin related methods
		private async Task DeleteSelection(Selection sel)
		{
			await Task.Run(delegate
			{
				// If Delete returns false, the method returns early and no vacuum runs.
				if (!sel.Delete(DeleteMode.Permanent, null)) return;
				// Vacuuming is optional and controlled by the XPlorer setting.
				if (!QvxApp.Settings.XPlorer.VacuumAfterEmptyTrash) return;

				_search._status.ReportProgress("Vacuum", eReportStatus.Start, 0);
				// Vacuums the database connection of each view model in the selection's
				// DistinctViewmodels.
				foreach (var v in sel.DistinctViewmodels)
					v.GetConenction().VacuumDb();
			});
		}
		#endregion
	}
}
