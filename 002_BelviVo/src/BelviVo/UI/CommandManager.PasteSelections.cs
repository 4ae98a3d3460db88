/*
 * Dispatches a paste of a source selection onto a destination: external destinations get the
 * source sent out, external non-GPS sources are downloaded, waypoints onto photos become a photo
 * selection pasted recursively, and everything else runs the generic paste then the cut/paste
 * handler. AnalyzeForTasks replays the stored paste source and action against the current
 * selection. Exceptions are shown to the user and yield false.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Navi;
using BelviVo;
using QvxPhotos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Documents;

namespace BelviVo.UI
{
	public partial class CommandManager : CommandManagerShared
	{
		public async Task<bool> PasteSelectionsAsync(Selection sourceselection, Selection destselection, LanraVia.DragDrop.DropAction pasteaction)
		{
			try
			{
				// Checked before the source, so an external source pasted onto an external
				// destination is sent out rather than downloaded.
				if (destselection.IsCloudOrFtpOrFile)
				{
					BelviVo.UI.Xplorer.Dialogs.ExternalData.SendOutUI(sourceselection, destselection.MarkExFirstItem.ExternalDataProvider() ,new System.Action(delegate
					{
						CreateAllMenusAfterChanged(false);
					}));
					return true;
				}
				if (sourceselection.IsCloudOrFtpOrFile && !sourceselection.IsGpsDevice)
				{
					string ff = destselection.MarkFirstItem.Source ?? QvxApp.DownloadsDir;
					BelviVo.UI.Xplorer.Dialogs.ExternalData.Download(sourceselection, ff, 
					delegate (List<string> files) 
					{
					});
					return true;
				}

				if (sourceselection.IsWaypoints && destselection.CategorieDatatype == EnumsConsts.eDatatypes.Photos)
				{
					var wyelection = await QvxPhotos.HelperPhotos.SelectionFromWps(sourceselection, QvxApp.MainWindow.ReportProgress);
					// When the waypoints yield no photos, nothing is pasted, yet true is still
					// returned.
					if (wyelection != null && wyelection.Count > 0)
					{
						await PasteSelectionsAsync(wyelection, destselection, pasteaction);
					}
				}
				else
				{
					await CopyPasteSelections.Paste(sourceselection, destselection, pasteaction, -1, QvxApp.MainWindow.ReportProgress);
					await QvxApp.CommandManager.ObjectCutPasteClick(destselection, pasteaction, sourceselection);
				}
				return true;
			}
			catch (System.Exception ex)
			{
				Helper.ShowErrorMessage(ex, false, null);
				return false;
			}
		}

		public async void AnalyzeForTasks()
		{
			var dis = CopyPasteSelections.SourceSelection; // the past source
			var destselecion = this.Selection; // current active, after past
			await QvxApp.CommandManager.PasteSelectionsAsync(dis, destselecion, CopyPasteSelections.PasteAction);
		}
	}
}
