/*
 * Saves or discards edits to the selected item in a details panel. CheckAllowNavigate asks the
 * user before a dirty selection is left and may call SaveChanges. SaveChanges applies pending
 * edits, then either signals the details area when a parent details control exists, or saves the
 * selection on a background task and updates the command manager.
 */
using System;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Helper = BelviVo.Helper;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Mac;
using static BelviVo.Helper;
using static LanraVia.Impl;

namespace BelviVo.UI.Xplorer
{
	public partial class DetailsControl : Panel
	{
		public async Task ReloadUI()
		{
			// The first call's task is awaited before the selection's actual Dirty flag is
			// reported again.
			var t = DetailsAreaChangedEvent(false, true);

			await t;

			if (_selection != null)
				DetailsAreaChangedEvent(_selection.Dirty);
		}

		public async Task<bool> CheckAllowNavigate()
		{
			var result = true;
			// Returns false on Cancel, and after Yes when the save failed and left the selection
			// dirty; No discards edits by clearing Dirty and reloading before refreshing.
			if (_selection?.Dirty == true)
			{
				var question = Helper.MessageBoxShowYesNoCancel(LanraVia.Localization.AppResources.AskSaveChanged + Wj.SJ0.Q903(6586) + _selection,
					Wj.SJ0.Q903(133812),
					MessageBoxDefaultButton.Cancel);
				switch (question)
				{
					case DialogResult.Cancel:
						result = false;
						break;
					case DialogResult.Yes:
						await SaveChanges();
						result = !_selection.Dirty;
						break;
					case DialogResult.No:
						_selection.Dirty = false;
						_selection.Reload();
						RefreshDetails();
						break;
				}
			}
			return result;
		}

		public async Task SaveChanges()
		{
			try
			{
				var whatschanging = WhatsChanging.NoChanges;
				// The synchronous overload fills whatschanging, which is later passed to
				// UpdateAfterChange.
				SaveChanges(out whatschanging);

				if (ParentDetailsControl != null)
				{
					DetailsAreaChangedEvent(false, true);
				}
				else
				{
					// IsNewMark is read once, and that value picks both the save method and the
					// update call that follows.
					var isnew = _selection.IsNewMark;
					((MainWindow)QvxApp.MainWindow).ReportProgress(LanraVia.Localization.AppResources.AppBarSaveText, eReportStatus.Active, 0);
					await Task.Run(async () =>
					{
						if (isnew)
							await _selection.Save();
						else
							await _selection.Save2();
					});

					if (isnew)
						await ((CommandManager)QvxApp.CommandManager).UpdateAfterNew(_selection, false);
					else
						await ((CommandManager)QvxApp.CommandManager).UpdateAfterChange(_selection, this, whatschanging);
				}

				// The callback runs only when no exception was thrown above.
				var cb = _actionAfterSave;
				if (cb != null)
					cb(_selection);
			}
			catch (Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
			}
			finally
			{
				// Runs after success or failure, so the dirty state is re-reported and progress
				// cleared even after an error.
				DetailsAreaChangedEvent(_selection.Dirty, false);
				((MainWindow)QvxApp.MainWindow).ReportProgress("", eReportStatus.Inactive, 0);
			}
		}
	}

}
