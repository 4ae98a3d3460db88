/*
 * Deletes marks, databases, folders and cloud, FTP or file items from the explorer, after
 * confirmation. The two small entry points delete a given list or a single mark directly with a
 * delete mode and then ask the command manager to update. The interactive path asks the user,
 * offers to trash related map and photo files, then picks exactly one deletion route by the kind
 * of selection. The branches run in a fixed order, and the first one that matches returns.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using QvXLib;
using BelviVo.Gps;
using SylaNor.Maps.Source;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class Delete
    {
        /// <summary>
        /// Builds a selection from the list. An empty list counts as success without deleting
        /// anything. A failed delete returns false before any update is run.
        /// </summary>
        public static async Task<bool> zOl(List<IMarkEx> markex, DeleteMode deletemode)
        {
            var selection = new Selection(markex);
            if (selection.IsEmpty)
                return true;
            if (!selection.Delete(deletemode, null))
                return false;
            await ((CommandManager)QvxApp.CommandManager).UpdateAfterDelete(selection);
            return true;
        }

        /// <summary>
        /// The single-mark variant has no empty check. The object must be an IMarkEx, or the cast
        /// throws.
        /// </summary>
        public async static Task<bool> POQ(object markexobj, DeleteMode deletemode)
        {
            IMarkEx markex = (IMarkEx)markexobj;
            Selection selection = new Selection(markex);
            if (!selection.Delete(deletemode, null))
                return false;
            await ((CommandManager)QvxApp.CommandManager).UpdateAfterDelete(selection);
            return true;
        }

        public static async Task UOF(object selection, object refresh_action)
        {
            Selection deleteSelection = (Selection)selection;
            Action refresh = (Action)refresh_action;
            // While location tracking is active, its current track log must not be deleted. The
            // whole request is refused with a message naming the selection.
            if (QvxApp.MyLocationManager.IsActive)
            {
                if (deleteSelection.Any((IMarkEx m) => m == QvxApp.MyLocationManager.TrackLog))
                {
                    Helper.Message(
                        Wj.SJ0.Q903(188506) +
                        Environment.NewLine + Environment.NewLine +
                        deleteSelection.ToString(),
                        MessageBoxType.Information);
                    return;
                }
            }
            string message;
            // Cloud, FTP or file items get a warning that the action cannot be undone. For
            // database items, the trash hint is added only when folders or databases are selected.
            if (deleteSelection.IsCloudOrFtpOrFile)
            {
                message = $"{string.Format(AppResources.MessageDeleteItems, deleteSelection.ToString())}{Environment.NewLine}{Environment.NewLine}" + AppResources.MessageNoUndo;
            }
            else
            {
                message = $"{string.Format(AppResources.MessageDeleteItemsFromDb, deleteSelection.ToString())}{Environment.NewLine}{Environment.NewLine}" + (deleteSelection.IsFolders || deleteSelection.IsDbs ? AppResources.MessageUndoTrash : "");
            }
            string caption = AppResources.AppBarDeleteButtonText;
            // New marks are deleted without asking. For all others, Cancel ends the method before
            // any progress is reported.
            if (!deleteSelection.IsNewMark && !Helper.MessageBoxShowOkCancel(message, caption, MessageBoxDefaultButton.Yes))
                return;
            try
            {
                ((MainWindow)QvxApp.MainWindow).ReportProgress(AppResources.TextDelete + "..." + deleteSelection.ToString(), eReportStatus.Busy, 0);
                // Returning here still runs the finally block, which resets the progress display.
                if (!AskDeleteRelatedFiles(deleteSelection))
                    return;
                if (deleteSelection.IsCloudOrFtpOrFile)
                {
                    foreach (IMarkEx item in deleteSelection)
                    {
                        // Every item in a cloud, FTP or file selection is expected to wrap a
                        // FileItem. Items are removed one after another through that item's own
                        // provider.
                        FileItem fileItem = item.Mark as FileItem;
                        await fileItem.ExternalDataProvider.Remove(item);
                    }
                    refresh();
                    return;
                }
                if (deleteSelection.IsFolders || deleteSelection.IsDbs)
                {
                    QvxApp.DatabaseFactory.DeleteDbs(deleteSelection);
                    refresh();
                    return;
                }
                if (deleteSelection.Datatype == EnumsConsts.eDatatypes.Routes)
                {
                    await ((CommandManager)QvxApp.CommandManager).D2g(deleteSelection);
                    return;
                }
                if (deleteSelection.Datatype == EnumsConsts.eDatatypes.FtpPass)
                {
                    ((CommandManager)QvxApp.CommandManager).l2B(deleteSelection);
                    return;
                }
                if (deleteSelection.Datatype == EnumsConsts.eDatatypes.Folders)
                {
                    ((CommandManager)QvxApp.CommandManager).W22(deleteSelection);
                    return;
                }
                // Plain database marks are deleted off the UI thread. The selection is handed to
                // the undo manager before the delete runs.
                await Task.Run(() =>
                {
                    QvxApp.MainWindow.ReportProgress(AppResources.TextDelete + Wj.SJ0.Q903(346), eReportStatus.Busy, 0);
                    ((UndoManager)QvxApp.UndoManager).Add(deleteSelection, WhatsChanging.Delete, null);
                    deleteSelection.Delete(DeleteMode.DeleteFile, QvxApp.FileOperations);
                });
                // This can only match when tracking is inactive, because the active case already
                // returned above.
                if (deleteSelection.Any((IMarkEx m) => m == QvxApp.MyLocationManager.TrackLog))
                {
                    QvxApp.MyLocationManager.fno();
                }
                refresh();
            }
            catch (Exception ex)
            {
                Helper.ShowErrorMessage(ex, false, null);
            }
            finally
            {
                QvxApp.MainWindow.ReportProgress("", eReportStatus.Ready, 0);
            }
        }

        /// <summary>
        /// Returns false only when the user cancels, which aborts the whole deletion. No keeps the
        /// related files and continues. Yes moves each file to the trash bin.
        /// </summary>
        private static bool AskDeleteRelatedFiles(object markexobj)
        {
            List<string> files = new List<string>();
            foreach (IMarkEx markex in (List<IMarkEx>)markexobj)
            {
                if (markex is MapEx)
                    files.AddRange(MapSourceFactory.FilesOfMap(markex));
                else if (markex is PhotoEx)
                    files.Add((markex.Mark as Photo).PathFile);
            }
            // With no map or photo files found, nothing is asked and the deletion proceeds.
            if (files.Count <= 0)
                return true;
            // The size shown is the sum over all files, not only the ten listed.
            long size = files.Sum((string file) => QvxApp.FileOperations.GetSize(file));
            string text = string.Join(Environment.NewLine, files.Take(10));
            // For example, 25 files list the first 10 paths plus one line built from AskMoreFiles
            // with 15.
            if (files.Count > 10)
            {
                HelperX.AddLine(ref text, string.Format(AppResources.AskMoreFiles, files.Count - 10));
            }
            if (string.IsNullOrEmpty(text))
                return true;
            DialogResult dialogResult = Helper.MessageBoxShowYesNoCancel(string.Format(AppResources.AskDeleteRelatedMapfiles, LanraVia.Geo.Units.FormatSizeMem(size, LanraVia.Geo.Units.eSizeUnit.Auto, false)) + Wj.SJ0.Q903(6586) + text, null, MessageBoxDefaultButton.No);
            if (dialogResult == DialogResult.Cancel)
            {
                return false;
            }
            if (dialogResult != DialogResult.Yes)
            {
                return true;
            }
            foreach (string file in files)
            {
                QvxApp.FileOperations.DeleteToTrashbin(file);
            }
            return true;
        }
    }
}
